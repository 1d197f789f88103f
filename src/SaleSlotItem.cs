using UnityEngine;

/// <summary>
/// One trade slot of a city hall, tied to one of the hall's storage places (slotIdx): empty, it
/// offers to sell or buy a good, picked from the sale picker; filled, it holds the trade
/// (sendResource) and its amount, which the traders then sell from the city or buy into the place.
/// All changes are reported through the events below, which must have handlers, since they are
/// invoked without a null check.
/// </summary>
public class SaleSlotItem : WoodenSlotItem
{
	public delegate bool OnCanSetResourceEvent(SaleSlotItem i, ResourceType type, bool buyResource);

	public delegate void OnChangeEvent(SaleSlotItem i);

	/// <summary>
	/// A trade's amount runs from 1 to 200, the most all slots of a hall may trade together.
	/// </summary>
	public const int MaxAmount = 200;

	/// <summary>
	/// The amount a new trade starts with.
	/// </summary>
	public const int StartAmount = 10;

	public Building building;

	/// <summary>
	/// The storage place of the hall this slot trades into.
	/// </summary>
	public int slotIdx;

	public GameSendResource sendResource;

	/// <summary>
	/// What the storage place holds, if anything.
	/// </summary>
	public StorageSlot slot;

	bool settingValue;

	public event OnChangeEvent OnAdd;

	public event OnChangeEvent OnReset;

	public event OnCanSetResourceEvent OnCanSetResource;

	public event OnChangeEvent OnSliderChanged;

	public event OnChangeEvent OnSliderDragFinished;

	protected void Awake()
	{
		sendResource = null;
		AmountSlider.onDragFinished = SliderDragFinished;
		EventDelegate.Add(AmountSlider.onChange, SliderValueChanged);
	}

	/// <summary>
	/// Called by the sale picker with the good chosen. The handler may veto it, e.g. when another
	/// slot trades the good the other way.
	/// </summary>
	public override void SetResourceFromGUI(ResourceType resType, bool buyResource = false)
	{
		if (!OnCanSetResource(this, resType, buyResource))
		{
			return;
		}
		bool added = sendResource == null;
		if (added)
		{
			sendResource = new GameSendResource(resType.entityType);
			sendResource.storageSlotIdx = slotIdx;
			sendResource.cachedBuilding = building;
		}
		else
		{
			sendResource.SetResource(resType.entityType);
		}
		sendResource.BuyResource = buyResource;
		sendResource.SendAmount = StartAmount;
		Render();
		if (added)
		{
			OnAdd(this);
		}
	}

	/// <summary>
	/// Sell button: opens the sale picker with the selling prices.
	/// </summary>
	public void AddSell()
	{
		OpenPicker(false);
	}

	/// <summary>
	/// Buy button: opens the sale picker with the buying prices.
	/// </summary>
	public void AddBuy()
	{
		OpenPicker(true);
	}

	/// <summary>
	/// Only a mouse left click (touch id -1) opens the picker; a picker already open is closed
	/// first.
	/// </summary>
	void OpenPicker(bool buy)
	{
		if (WorldEventHandler.Instance.ResourceSalePicker.Active)
		{
			WorldEventHandler.Instance.ResourceSalePicker.TryStop(true);
		}
		if (UICamera.currentTouchID == -1)
		{
			temporaryBuyResource = buy;
			GUIManager.ResourcePickerBuilding = building;
			GUIManager.ResourcePickerType = buy ? ResourcePickerType.Buy : ResourcePickerType.Sell;
			WorldEventHandler.Instance.ResourceSalePicker.TryStart(this);
		}
	}

	/// <summary>
	/// The slider spans 1 to MaxAmount; 0.5 gives 100.
	/// </summary>
	public void SliderValueChanged()
	{
		if (settingValue || sendResource == null)
		{
			return;
		}
		SetValue(MaxAmount * UIProgressBar.current.value);
		OnSliderChanged(this);
	}

	public void SliderDragFinished()
	{
		GameTooltip.Hide(false);
		OnSliderDragFinished(this);
	}

	/// <summary>
	/// Sets the amount, clamped to 1..MaxAmount, and moves the slider to it without reporting a
	/// change.
	/// </summary>
	public void SetValue(float value)
	{
		sendResource.SendAmount = Mathf.Clamp(Mathf.RoundToInt(value), 1, MaxAmount);
		amountLabel.text = (sendResource.BuyResource ? "+" : "-") + sendResource.SendAmount.ToString();
		settingValue = true;
		AmountSlider.value = sendResource.SendAmount / MaxAmount;
		settingValue = false;
	}

	/// <summary>
	/// An empty slot shows the good its storage place holds and the sell and buy buttons; a trade
	/// shows its good, green when buying and red when selling, with its amount and slider.
	/// </summary>
	public void Render()
	{
		if (sendResource == null)
		{
			RenderBlankWood((slot != null && slot.Amount > 0f) ? slot.ResourceType.SpriteIcon : string.Empty);
			sellBuyGroup.SetActive(true);
			return;
		}
		string background = sendResource.BuyResource ? "icon_bg_green" : "icon_bg_red";
		RenderSprite(IconSprite, sendResource.ResourceType.SpriteIcon);
		RenderSprite(bgSprite, background);
		bgButton.normalSprite = background;
		sellBuyGroup.SetActive(false);
		amountBackground.SetActive(true);
		if (glassBackground != null)
		{
			glassBackground.SetActive(true);
		}
		AmountSlider.gameObject.SetActive(true);
		amountLabel.cachedGameObject.SetActive(true);
		cargoBox.SetActive(true);
		SetValue(sendResource.SendAmount);
	}

	/// <summary>
	/// Ends the trade: inbound deliveries are cancelled and the goods in the storage place are
	/// carried out (GameSendResource.Reset), then the handler clears the slot.
	/// </summary>
	public void Reset()
	{
		if (sendResource != null)
		{
			sendResource.Reset(building);
		}
		OnReset(this);
	}

	/// <summary>
	/// Any click other than the mouse's left button ends the trade.
	/// </summary>
	protected void OnClick()
	{
		if (sendResource == null)
		{
			return;
		}
		if (UICamera.currentTouchID != -1)
		{
			Reset();
		}
	}

	public void Hide(bool hide = true)
	{
		gameObject.SetActive(!hide);
	}
}
