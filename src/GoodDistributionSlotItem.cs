using UnityEngine;

/// <summary>
/// One row of a storehouse's distribution list: a good and how many of the storehouse's slots it
/// may fill, set with the scrollbar, and a cross while the storehouse refuses the good.
/// </summary>
public class GoodDistributionSlotItem : MonoBehaviour
{
	public Warehouse warehouse;

	public ResourceType resType;

	public UISprite IconSprite;

	public UILabel slotsLabel;

	public UIScrollBar scrollbar;

	public GameObject xSprite;

	bool settingAmount;

	/// <summary>
	/// All slots of the storehouse: 18 for a big one, 9 otherwise.
	/// </summary>
	int MaxSlots
	{
		get { return (warehouse is WarehouseBig) ? 18 : 9; }
	}

	public void Set(ResourceType rType)
	{
		resType = rType;
		IconSprite.spriteName = resType.SpriteIconSmall;
	}

	/// <summary>
	/// Shows the amount and moves the scrollbar to it without passing it to the storehouse.
	/// </summary>
	public void SetAmount(int amount)
	{
		slotsLabel.text = amount.ToString();
		settingAmount = true;
		scrollbar.value = amount / (float)MaxSlots;
		settingAmount = false;
	}

	public void SetIsOnBlacklist(bool onList)
	{
		if (xSprite != null)
		{
			xSprite.SetActive(onList);
		}
	}

	/// <summary>
	/// Called from the scrollbar: 0.5 on a small storehouse rounds to 5 slots.
	/// </summary>
	public void SliderValueChanged()
	{
		if (settingAmount || warehouse == null || resType == null)
		{
			return;
		}
		int amount = Mathf.RoundToInt(MaxSlots * UIProgressBar.current.value);
		slotsLabel.text = amount.ToString();
		warehouse.SetSlotAmount(resType.entityType, amount);
	}
}
