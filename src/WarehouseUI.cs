/*
 * Drives the warehouse window. SetWarehouse binds a Warehouse and rebuilds the storage slots,
 * goods distribution rows, blacklist toggles and wagon list. Update then refreshes them at most
 * once per half second of game time. Slot, blacklist and distribution items are spawned once from
 * the "Gui" pool and rebound to each later warehouse, while wagon items are spawned and despawned
 * as wagons come within range. SetupExistingResources fills slots from the warehouse's storage and
 * reserves empty slots for resources that incoming transports will need.
 */
using PathologicalGames;
using UnityEngine;
using System;
using System.Collections.Generic;

public class WarehouseUI : MonoBehaviour
{
	private Warehouse warehouse;
	public Transform[] slotPositions;
	/// <summary>
	/// Parallel to slotPositions: entry i becomes the storage index of the slot item spawned at
	/// slotPositions[i], so it needs at least as many entries.
	/// </summary>
	public int[] storagePositions;
	public Transform[] secondRowPositions;
	public Transform[] thirdRowPositions;
	
	public UIGrid blackListGrid;
	public UITable distributionGoodsTable;
	public UIScrollBar distributionGoodsScrollBar;
	public UIScrollView distributionGoodsScrollView;
	
	public GameObject wagonDockUI;
	public UIGrid wagonDockGrid;
	public UIScrollView wagonDockScrollView;
	public UIScrollBar wagonDockScrollBar;
	
	public GameObject normalWarehouse;
	public GameObject largeWarehouse;
	public UISprite bgSprite;
	
	public List<WarehouseSlotItem> slotItems =  new List<WarehouseSlotItem>();
	public List<BlacklistSlotItem> blacklistSlotItems =  new List<BlacklistSlotItem>();
	public List<GoodDistributionSlotItem> distributionSlotItems = new List<GoodDistributionSlotItem>();
	public List<WagonTransferSlotItem> wagonTransferItems = new List<WagonTransferSlotItem>();
	/// <summary>
	/// Reused buffer holding the wagons found by the latest overlap check.
	/// </summary>
	private List<TransportWagon> tmpWagons = new List<TransportWagon>();
	
	/// <summary>
	/// Resource types whose incoming transport amount fills or exceeds their free storage; each one
	/// claims one empty slot.
	/// </summary>
	private List<ResourceType> transportInRouteResources = new List<ResourceType>();
	/// <summary>
	/// Total incoming transport amount per resource, rebuilt on each refresh.
	/// </summary>
	private Dictionary<EntityType, int> transportStorage = new Dictionary<EntityType, int>();
	
	public static WarehouseUI Instance;
	
	/// <summary>
	/// Game time of the last refresh; Update compares it against GameManager.GameTimeGone.
	/// </summary>
	private float timer;
	
	void Awake() 
	{
		Instance = this;
	}
	
	void Start()
	{
		// Every scroll, drag and momentum event re-snaps the wagon list to whole pixels so the
		// rows stay crisp while moving.
		wagonDockScrollView.onStoppedMoving += MakeWagonsPixelPerfect;
		wagonDockScrollView.onDragFinished += MakeWagonsPixelPerfect;
		wagonDockScrollView.onMomentumMove += MakeWagonsPixelPerfect;
		wagonDockScrollBar.onDragFinished += MakeWagonsPixelPerfect;
		
		distributionGoodsScrollView.onStoppedMoving += MakeDGoodsPixelPerfect;
		distributionGoodsScrollView.onDragFinished += MakeDGoodsPixelPerfect;
		distributionGoodsScrollView.onMomentumMove += MakeDGoodsPixelPerfect;
		distributionGoodsScrollView.onDragFinished += MakeDGoodsPixelPerfect;
	}
	
	private void MakeDGoodsPixelPerfect()
	{
		for(int i =0;i < distributionSlotItems.Count;i++)
		{
			// Rounds each distribution row's transform, then passes its local position through ToX
			// with 28.
			GameUtils.VectorUtils.Round(distributionSlotItems[i].transform);
			distributionSlotItems[i].transform.localPosition = GameUtils.VectorUtils.ToX(distributionSlotItems[i].transform.localPosition, 28);
		}
	}
	
	public void MakeWagonsPixelPerfect()
	{
		NGUITools.MakePixelPerfect(wagonDockScrollView.transform);
	}
	
	public void SetWarehouse(Warehouse w)
	{
		warehouse = w;
		// Empty storage slots are checked before any slot item is filled from storage.
		warehouse.CheckForEmptyStorageSlots();
		
		SetupSlotItems();
		
		// Indian warehouses use -85 and -156 for the second and third rows, others -75 and -146.
		// Both cases set the values, so switching warehouse types restores the layout.
		if(w is IndianWarehouse)
		{
			for(int i =0;i < secondRowPositions.Length;i++)
			{
				secondRowPositions[i].localPosition = GameUtils.VectorUtils.ToY(secondRowPositions[i].localPosition, -85);
			}
			for(int i =0;i < thirdRowPositions.Length;i++)
			{
				thirdRowPositions[i].localPosition = GameUtils.VectorUtils.ToY(thirdRowPositions[i].localPosition, -156);
			}
		}
		else 
		{
			for(int i =0;i < secondRowPositions.Length;i++)
			{
				secondRowPositions[i].localPosition = GameUtils.VectorUtils.ToY(secondRowPositions[i].localPosition, -75);
			}
			for(int i =0;i < thirdRowPositions.Length;i++)
			{
				thirdRowPositions[i].localPosition = GameUtils.VectorUtils.ToY(thirdRowPositions[i].localPosition, -146);
			}
		}
		
		// A big warehouse shows both panels on a 445-high background; any other shows only the
		// normal panel on a 234-high background.
		if(w is WarehouseBig)
		{
			normalWarehouse.SetActive (true);
			largeWarehouse.SetActive (true);
			bgSprite.height = 445;
		}
		else 
		{
			largeWarehouse.SetActive (false);
			normalWarehouse.SetActive (true);
			bgSprite.height = 234;
		}
		
		// Clears every slot so the previous warehouse's contents do not linger;
		// SetupExistingResources refills them at the end.
		for(int i = 0; i < slotItems.Count;i++)
		{
			slotItems[i].slot = null;
			slotItems[i].Render();
			slotItems[i].Hide(false);
		}
		
		UpdateDistributionSlots();
		distributionGoodsScrollBar.value = 0;
		
		// Blacklist items are spawned on the first call only and afterwards rebound to the new
		// warehouse with its current blacklist state.
		if(blacklistSlotItems.Count == 0)
		{
			foreach(ResourceType r in GameResources.GetAllTypes())
			{
				if(!r.showInBlacklist) continue;
				
				Transform inst = PoolManager.Pools["Gui"].Spawn("BlacklistSlotItem", blackListGrid.transform);
				inst.localScale = Vector3.one;
				inst.localPosition = Vector3.zero;
				
				BlacklistSlotItem bi = inst.GetComponent<BlacklistSlotItem>();
				bi.warehouse = warehouse;
				bi.resType = r;
				bi.Render();
				bi.Hide(false);
				bi.SetIsOnBlacklist(warehouse.IsOnBlackList(r.entityType));
				blacklistSlotItems.Add(bi);
			}
		}
		else 
		{
			for(int i =0;i < blacklistSlotItems.Count;i++)
			{
				blacklistSlotItems[i].warehouse = warehouse;
				blacklistSlotItems[i].SetIsOnBlacklist(warehouse.IsOnBlackList(blacklistSlotItems[i].resType.entityType));
			}
			
			//wagon items
			for(int i =0;i < wagonTransferItems.Count;i++)
			{
				wagonTransferItems[i].warehouse = warehouse;
			}
		}
		
		// Iterates a copy because RemoveTradingPostItem removes from wagonTransferItems.
		List<WagonTransferSlotItem> itemsCopy = new List<WagonTransferSlotItem>(wagonTransferItems);
		for(int i = 0;i < itemsCopy.Count;i++)
		{
			RemoveTradingPostItem(itemsCopy[i]);
		}
		
		wagonTransferItems.Clear();
		wagonDockScrollBar.value = 0;
		// Primes the timer so the next Update after game time advances refreshes at once. At 10.0,
		// timer becomes 9.5; Update at 10.0 returns because 9.5 + 0.5 >= 10.0, and one at 10.02
		// runs.
		timer = GameManager.GameTimeGone - 0.5f;
		SetupExistingResources(warehouse);
	}
	
	public void UpdateDistributionSlots()
	{
		// Uses the same filter as the blacklist (showInBlacklist), so both lists cover the same
		// resource types.
		if(distributionSlotItems.Count == 0)
		{
			foreach(ResourceType r in GameResources.GetAllTypes())
			{
				if(!r.showInBlacklist) continue;
				
				Transform inst = PoolManager.Pools["Gui"].Spawn("GoodDistributionSlotItem", distributionGoodsTable.transform);
				inst.localScale = Vector3.one;
				inst.localPosition = Vector3.zero;
				
				GoodDistributionSlotItem gdsi = inst.GetComponent<GoodDistributionSlotItem>();
				gdsi.warehouse = warehouse;
				gdsi.Set(r);
				gdsi.SetAmount(warehouse.GetSlotAmount(r.entityType));
				gdsi.SetIsOnBlacklist(warehouse.IsOnBlackList(r.entityType));
				distributionSlotItems.Add(gdsi);
			}
		}
		else 
		{
			for(int i =0;i < distributionSlotItems.Count;i++)
			{
				distributionSlotItems[i].warehouse = warehouse;
				distributionSlotItems[i].SetAmount(warehouse.GetSlotAmount(distributionSlotItems[i].resType.entityType));
				distributionSlotItems[i].SetIsOnBlacklist(warehouse.IsOnBlackList(distributionSlotItems[i].resType.entityType));
			}
		}
		// Asks the table to lay out the rows again after their contents change.
		distributionGoodsTable.repositionNow = true;
	}
	
	public void Update()
	{
		// Does nothing until SetWarehouse has bound a warehouse.
		if(!enabled || warehouse == null) return;
		
		// Throttles refreshes to one per half second of game time.
		if(timer + 0.5f >= GameManager.GameTimeGone)
			return;
		timer = GameManager.GameTimeGone;
		
		SetupExistingResources(warehouse);
		
		// Finds colliders on physics layer 19 within 10 units of the warehouse.
		Collider[] cs = Physics.OverlapSphere(warehouse.CachedTransform.position, 10, (1<<19));
		if(cs.Length > 0)
		{
			// Rebuilt on each check so removal below compares against wagons present now.
			tmpWagons.Clear();
			
			for(int i =0;i < cs.Length;i++)
			{
				TransportWagon tw = cs[i].GetComponent<TransportWagon>();
				
				// Colliders on the layer that lack a TransportWagon are skipped; if every collider
				// is skipped, tmpWagons stays empty and all wagon items are removed below.
				if(tw == null) continue;
				
				wagonDockUI.SetActive(true);
				tmpWagons.Add(tw);
				
				if(tw != null && !WagonTransferItemExistsForWagon(tw))
					AddWagonTransferItem(tw);
			}
			
			// Removes items whose wagon was not found in range this time; the copy allows removal
			// while iterating.
			List<WagonTransferSlotItem> itemsCopy = new List<WagonTransferSlotItem>(wagonTransferItems);
			for(int i = 0;i < itemsCopy.Count;i++)
			{
				if(WagonInList(tmpWagons, itemsCopy[i].wagon)) continue;
				
				RemoveTradingPostItem(itemsCopy[i]);
			}
		}
		else
		{
			// With no colliders in range, only the dock panel is hidden.
			wagonDockUI.SetActive(false);
		}
	}
	
	private bool WagonInList(List<TransportWagon> wagons, TransportWagon w)
	{
		for(int i = 0;i < wagons.Count;i++)
		{
			if(wagons[i] == w) return true;
		}
		return false;
	}
	
	private bool WagonTransferItemExistsForWagon(TransportWagon wagon)
	{
		for(int i =0;i < wagonTransferItems.Count;i++)
		{
			if(wagonTransferItems[i].wagon == wagon) return true;
		}
		return false;
	}
	
	private void AddWagonTransferItem(TransportWagon wagon)
	{
		// Spawns the row under the grid and resets its local transform so it takes the grid's
		// layout.
		Transform inst = PoolManager.Pools["Gui"].Spawn("WagonTransferItem", wagonDockGrid.transform);
		inst.localScale = Vector3.one;
		inst.localPosition = Vector3.zero;
			
		WagonTransferSlotItem wdsi = inst.GetComponent<WagonTransferSlotItem>();
		wdsi.SetWagon(wagon, warehouse);
		// Position is 1-based and taken before the add, so the third wagon gets 3.
		wdsi.SetPosition(wagonTransferItems.Count+1);
		wagonTransferItems.Add(wdsi);
		wagonDockGrid.Reposition();
		
		// With more than five rows the bar jumps to the end; for example, adding the sixth row
		// sets the value to 1.
		if(wagonTransferItems.Count > 5) wagonDockScrollBar.value = 1;
		else wagonDockScrollBar.value = 0;
		
		// Mouse-wheel scrolling is enabled only once there are more than four rows.
		if(wagonTransferItems.Count > 4) wagonDockScrollView.scrollWheelFactor = 1;
		else wagonDockScrollView.scrollWheelFactor = 0;
	}
	
	private void RemoveTradingPostItem(WagonTransferSlotItem item)
	{
		// Returns the row to the "Gui" pool before dropping it from the list.
		PoolManager.Pools["Gui"].Despawn(item.transform, String.Empty, true, true);
		wagonTransferItems.Remove(item);
		wagonDockGrid.Reposition();
		
		// Turning each remaining row off and on re-runs its OnDisable and OnEnable handlers.
		for(int i =0;i < wagonTransferItems.Count;i++)
		{
			wagonTransferItems[i].gameObject.SetActive(false);
			wagonTransferItems[i].gameObject.SetActive(true);
		}
	}
	
	private void SetupExistingResources(Warehouse u)
	{
		//update real resources
		for(int i =0;i < u.storage.Count;i++)
		{
			for(int j=0;j<slotItems.Count;j++) 
			{
				// Matches a UI slot to a storage slot by index; a storage slot without a matching
				// UI slot is not shown.
				if(slotItems[j].slotIdx != u.storage[i].PositionIndex) continue;
				
				slotItems[j].inRouteResType = null;
				slotItems[j].slot = u.storage[i];
				slotItems[j].Render();
				
				// Indian warehouses show the resource's price halved and its sellPrice doubled.
				if(u is IndianWarehouse)
				{
					slotItems[j].SetSalePrice(u.storage[i].ResourceType.price/2, u.storage[i].ResourceType.sellPrice*2);
				}
			
				slotItems[j].Hide(false);
				break;
			}
		}
		
		// Both collections are rebuilt from scratch on each refresh.
		transportStorage.Clear();
		transportInRouteResources.Clear();
		
		//update transporting
		foreach(GameTransport tt in GameTransports.GetTransportsByToEntityId(u.EntityId))
		{
			// Sums incoming transports per resource: transports of 10 and 5 wood give 15.
			if(transportStorage.ContainsKey(tt.ResourceEntityType))
			{
				transportStorage[tt.ResourceEntityType] += tt.Amount;
			}
			else 
			{
				transportStorage.Add(tt.ResourceEntityType, tt.Amount);
			}
		}
		
		foreach(KeyValuePair<EntityType, int> kvp in transportStorage)
		{
			// Free space minus incoming amount: with 12 free and 15 incoming, 12 - 15 = -3, so
			// wood needs a new slot and is marked in route.
			float freeSpace = u.GetFreeStorageOfResource(kvp.Key, SlotType.ForStorage);
			
			freeSpace -= kvp.Value;
			if(freeSpace <= 0)
			{
				transportInRouteResources.Add(GameResources.GetResourceTypeByEntityType(kvp.Key));
			}
		}
		
		for(int i=0;i<slotItems.Count;i++)
		{
			// Only UI slots with no storage slot at their index are touched here; filled slots
			// were handled above.
			StorageSlot s = u.GetStorageSlotByIndex(slotItems[i].slotIdx);
			
			//init inroute resources
			if(s == null)
			{
				if(transportInRouteResources.Count > 0)
				{
					slotItems[i].slot = null;
					// Takes the last in-route type and removes it, so each in-route resource
					// occupies exactly one empty slot.
					slotItems[i].inRouteResType = transportInRouteResources[transportInRouteResources.Count-1];
					transportInRouteResources.RemoveAt(transportInRouteResources.Count-1);
					slotItems[i].Render();
					slotItems[i].Hide(false);
				}
				else 
				{
					// Empty slots with no pending resource are cleared of any earlier in-route
					// marker.
					ResetSlot(slotItems[i]);
				}
			}
		}
	}
	
	/// <summary>
	/// Clears both the stored and the in-route resource, leaving the slot rendered empty.
	/// </summary>
	public void ResetSlot(WarehouseSlotItem ws)
	{
		ws.inRouteResType = null;
		ws.slot = null;
		ws.Render();
	}
	
	private void SetupSlotItems()
	{
		// Slot items are spawned only on the first call, one per slotPositions entry, and reused
		// afterwards.
		if(slotItems.Count == 0)
		{
			for(int i =0;i < slotPositions.Length;i++)
			{
				Transform inst = PoolManager.Pools["Gui"].Spawn("WarehouseSlotItem", slotPositions[i].transform);
				inst.localPosition = Vector3.zero;
				inst.localScale = Vector3.one;
				
				WarehouseSlotItem w = inst.GetComponent<WarehouseSlotItem>();
				w.slotIdx = storagePositions[i];
				slotItems.Add(w);
			}
		}
	}
}
