/*
 * Drives the sale slots of a Hall window: a fixed set of SaleSlotItem widgets is spawned from the
 * "Gui" pool once, and each is bound to a hall trade matched by uiSlotIdx and to a storage entry
 * matched by PositionIndex. SetHall binds a hall, and Update rebinds it at most every 0.5 units of
 * game time. Slot callbacks add or remove trades in hall.sendResources, refuse a resource traded
 * in both directions, and keep the summed send amount at or below SaleSlotItem.MaxAmount. The
 * static Instance lets other windows reset a slot by trade or by slot index.
 */
using UnityEngine;
using System.Collections.Generic;

public class HallUI : MonoBehaviour {

	public List<SaleSlotItem> slotItems = new List<SaleSlotItem>();
	
	public UIGrid slotGrid;

	public Transform[] slotPositions;
	public int[] storagePositions;
	
	private Hall hall;
	
	private float timer;

	public static HallUI Instance;

	///////////////
	// METHODS!
	///////////

#region METHODS

	void Awake () {
		Instance = this;
	}

	/// <summary>
	/// Runs only while the list is empty, so slots and their event handlers are created once;
	/// storagePositions is read with the same index as slotPositions and must be at least as long.
	/// </summary>
	void SetupSlotItems () {
		if (slotItems.Count == 0) {
			for (int i = 0; i < slotPositions.Length; i++) {
				Transform item = PathologicalGames.PoolManager.Pools["Gui"].Spawn("SalesSlotItem", slotPositions[i].transform);
				item.localPosition = Vector3.zero;
				item.localScale = Vector3.one;

				SaleSlotItem si = item.GetComponent<SaleSlotItem>();
				si.slotIdx = storagePositions[i];
				slotItems.Add(si);
			}

			// Register events!
			for (int i = 0; i < slotItems.Count; i++) {
				slotItems[i].OnAdd += OnAddSlotItem;
				slotItems[i].OnReset += OnResetSlotItem;
				slotItems[i].OnCanSetResource += OnSetResource;
				
				slotItems[i].OnSliderChanged += OnSliderChanged;
				slotItems[i].OnSliderDragFinished += OnSliderDragFinished;
			}
		}
	}

	public void Update () {
		if (!enabled)
			return;
		if (hall == null)
			return;

		// SetHall zeroes timer; for example, with GameTimeGone at 10.2 the next Update refreshes
		// at once, and the following refresh waits until GameTimeGone passes 10.7.
		if (timer + 0.5f < GameManager.GameTimeGone) {
			timer = GameManager.GameTimeGone;
			SetupExistingSendResources(hall);
		}
	}

	public void SetHall (Hall h) {
		timer = 0f;
		SetupSlotItems();
		
		// hall is set before the rebind because SetupExistingSendResources reads the field for its
		// lists.
		hall = h;

		SetupExistingSendResources(h);
	}
	
	/// <summary>
	/// Three passes: every slot is cleared, bound to h and renamed Slot1, Slot2 and so on; each
	/// hall trade goes to the slot whose list position equals its uiSlotIdx; each slot then takes
	/// the storage entry whose PositionIndex equals its slotIdx.
	/// </summary>
	private void SetupExistingSendResources (Hall h) {
		// First reset all!
		for (int i = 0; i < slotItems.Count; i++) {
			slotItems[i].sendResource = null;
			slotItems[i].slot = null;
			
			slotItems[i].building = h;
			slotItems[i].Render();
			
			slotItems[i].Hide(false);

			slotItems[i].name = "Slot" + (i + 1);
		}

		for (int j = 0; j < hall.sendResources.Count; j++) {
			for (int i = 0; i < slotItems.Count; i++) {
				if (hall.sendResources[j].uiSlotIdx == slotItems.IndexOf(slotItems[i])) {
					slotItems[i].building = h;
					
					slotItems[i].sendResource = hall.sendResources[j];
					// Add cachedBuilding
					slotItems[i].sendResource.cachedBuilding = h;
					slotItems[i].Render();
					slotItems[i].Hide(false);
					
					break;
				}
			}
		}

		for (int i = 0; i < slotItems.Count; i++) {
			for (int j = 0; j < hall.storage.Count; j++) {
				if (slotItems[i].slotIdx == hall.storage[j].PositionIndex) {
					slotItems[i].slot = hall.storage[j];
					slotItems[i].Render();
					slotItems[i].Hide(false);
					break;
				}
			}
		}
	}

	/// <summary>
	/// Does nothing before Awake; resets only the first slot holding that trade object.
	/// </summary>
	public static void ResetTradeSlotBySendResource(GameSendResource sendRes) {
		if (Instance == null)
			return;
		
		for (int i = 0; i < Instance.slotItems.Count; i++) {
			// The trade itself, not its slot index: the panel may show another city's trades.
			if (Instance.slotItems[i].sendResource == sendRes) {
				Instance.slotItems[i].Reset();
				return;
			}
		}
	}

	/// <summary>
	/// Ignored while no hall is bound.
	/// </summary>
	public void SetCityName (string name) {
		if (hall != null) {
			hall.cityName = name;
		}
	}

#endregion

	/////////////////
	// EVENTS!
	////////////
	
#region

	private void OnAddSlotItem (SaleSlotItem si) {
		// Add cachedBuilding
		si.sendResource.uiSlotIdx = slotItems.IndexOf(si);
		// uiSlotIdx stores the slot's list position, the key SetupExistingSendResources matches on
		// when it rebinds.
		si.sendResource.cachedBuilding = hall;

		hall.sendResources.Add(si.sendResource);

		slotGrid.Reposition();
		RecalculateAmounts(si);
		UpdateTransports(si);
	}
	
	/// <summary>
	/// Resets the local slot, then asks CityOverview to reset its slot with the same slotIdx.
	/// </summary>
	private void OnResetSlotItem (SaleSlotItem si) {
		ResetSlot(si);
		
		CityOverview.ResetTradeSlotBySlotIdx(si.slotIdx);
	}

	/// <summary>
	/// Removes the trade from the hall before unlinking it, so later rebinds do not bring it back.
	/// </summary>
	public void ResetSlot (SaleSlotItem si) {
		if (si.sendResource != null) {
			hall.sendResources.Remove(si.sendResource);
			si.sendResource = null;
		}

		si.Render();
	}
	
	/// <summary>
	/// Calls ResetSlot rather than OnResetSlotItem, so no call goes back to CityOverview.
	/// </summary>
	public static void ResetTradeSlotBySlotIdx(int slotIdx) {
		if (Instance == null)
			return;
		
		for (int i = 0; i < Instance.slotItems.Count; i++) {
			if (Instance.slotItems[i].slotIdx == slotIdx) {
				Instance.ResetSlot(Instance.slotItems[i]);
				break;
			}
		}
	}
	
	/// <summary>
	/// Refuses a resource when any slot already trades it in the opposite buy or sell direction.
	/// </summary>
	private bool OnSetResource (SaleSlotItem si, ResourceType type, bool buyRes) {
		for (int i = 0; i < slotItems.Count; i++) {
			if (slotItems[i].sendResource != null && slotItems[i].sendResource.BuyResource != buyRes && slotItems[i].sendResource.ResourceType == type) {
				return false;
			}
		}
		
		return true;
	}
	
	private void OnSliderChanged (SaleSlotItem si) {
		RecalculateAmounts(si);
	}
	
	/// <summary>
	/// When the sum exceeds MaxAmount, each pass cuts one unit from every other filled slot until
	/// the excess is gone; a slot already at 1 is not lowered but is counted in deleted, which is
	/// then taken from si. Example: with an excess of 3 and others A=5 then B=1, A drops to 4, B is
	/// counted, A drops to 3, and si is lowered by 1.
	/// </summary>
	private void RecalculateAmounts (SaleSlotItem si) {
		// Maximum send amount is 200
		int totalAmount = 0;		
		for (int i = 0; i < slotItems.Count; i++) {
			if (slotItems[i].sendResource != null) {
				totalAmount += (int)slotItems[i].sendResource.SendAmount;
			}
		}
		
		if (totalAmount > SaleSlotItem.MaxAmount) {
			int deleted = 0;
			while (totalAmount > SaleSlotItem.MaxAmount) {
				for (int i = 0; i < slotItems.Count; i++) {
					if (totalAmount == SaleSlotItem.MaxAmount) {
						break;
					}
					
					if (slotItems[i].sendResource != null && slotItems[i] != si) {
						if (slotItems[i].sendResource.SendAmount > 1) {
							slotItems[i].sendResource.SendAmount--;
						} else {
							deleted++;
						}
						totalAmount--;
					}
				}
			}
			
			// Update the slot that was just dragged...
			si.sendResource.SendAmount -= deleted;
			
			for (int i = 0; i < slotItems.Count; i++) {
				if (slotItems[i].sendResource != null) {
					// Sliders are synced to the new amounts only when a trim happened.
					slotItems[i].SetValue(slotItems[i].sendResource.SendAmount);
				}
			}
		}
	}
	
	private void OnSliderDragFinished (SaleSlotItem si) {
		UpdateTransports(si);
	}

	private void UpdateTransports (SaleSlotItem si) {
	}

#endregion

}
