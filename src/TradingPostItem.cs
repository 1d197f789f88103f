/*
 * Drives one trading-post row in a transport-route editor. It spawns slot widgets under the given
 * slot positions and binds them to a TransportRoutePost, keeping the post's transportResources
 * list and the slots in step. Slot widgets report user actions through events that are subscribed
 * once. Adds and resets update the post's list, then CheckSlotTypes enables or disables the load
 * and unload choices on empty slots. A stored resource finds its slot through uiSlotIdx, the
 * slot's index in slotItems, and Update re-binds these every half second of game time using the
 * routePost set by SetTradingPost.
 */
using UnityEngine;
using System.Collections.Generic;
using PathologicalGames;

public class TradingPostItem : MonoBehaviour
{

    public UILabel positionLabel;
    public UILabel tradingPostNameLabel;
    public Transform[] slotPositions;
    /// <summary>
    /// Filled once by SetupSlotItems, in the same order as slotPositions; an item's index here is
    /// the uiSlotIdx stored on its resource.
    /// </summary>
    public List<TransportSlotItem> slotItems = new List<TransportSlotItem>();
    public TransportRoutePost routePost;
    /// <summary>
    /// Game time of the last refresh done by Update.
    /// </summary>
    private float timer;

    /// <summary>
    /// Runs only while the list is empty, so repeated SetTradingPost calls reuse the same widgets
    /// and never subscribe the handlers a second time.
    /// </summary>
    private void SetupSlotItems()
    {
        if (slotItems.Count == 0)
        {
            for (int i = 0; i < slotPositions.Length; i++)
            {
                // Spawned from the "Gui" pool as a child of the slot anchor; position and scale
                // are then reset so the widget sits on the anchor at native size.
                Transform t = PoolManager.Pools["Gui"].Spawn("TransportSlotItem", slotPositions[i].transform);
                t.localPosition = Vector3.zero;
                t.localScale = Vector3.one;
                TransportSlotItem ti = t.GetComponent<TransportSlotItem>();
                slotItems.Add(ti);
            }


            for (int i = 0; i < slotItems.Count; i++)
            {
                slotItems[i].OnAdd += OnAddSlotItem;
                slotItems[i].OnReset += OnResetSlotItem;
                slotItems[i].OnCanSetResource += OnSetResource;
                slotItems[i].OnAmountSliderChanged += OnAmountSliderChanged;
                slotItems[i].OnStorageSliderChanged += OnStorageSliderChanged;
                slotItems[i].OnAmountSliderDragFinished += OnAmountSliderDragFinished;
                slotItems[i].OnStorageSliderDragFinished += OnStorageSliderDragFinished;
                slotItems[i].OnToggleLoadType += OnToggleSlotItem;
                slotItems[i].OnCanToggleLoadType += OnCanToggleItem;
            }
        }
    }

    private void Update()
    {
        if (!enabled) return;
        // With timer at 10.0, the next refresh happens once game time passes 10.5.
        if (timer + 0.5f < GameManager.GameTimeGone)
        {
            timer = GameManager.GameTimeGone;
            SetupExistingTransportResources(routePost);
            routePost.tradingPost.GetHall().RefreshResourceAmountInCity();
        }
    }

    /// <summary>
    /// Widgets are reused between posts, so every slot is cleared before resources are bound;
    /// otherwise a slot could keep showing a resource from the previous post.
    /// </summary>
    public void SetTradingPost(TransportRoutePost post)
    {
        SetupSlotItems();

        routePost = post;

        tradingPostNameLabel.text = post.tradingPost.GetHall().cityName;
        for (int i = 0; i < slotItems.Count; i++)
        {
            slotItems[i].transportResource = null;
            slotItems[i].building = routePost.tradingPost;
            slotItems[i].Render();
            slotItems[i].Hide(false);
            slotItems[i].name = "Slot" + (i + 1);
        }
        SetupExistingTransportResources(routePost);
        routePost.tradingPost.GetHall().RefreshResourceAmountInCity();

        // Runs after binding so the load and unload limits count the post's existing resources.
        CheckSlotTypes();
    }

    public void SetPosition(int position)
    {
        positionLabel.text = "# " + position;
        // The "0000" format zero-pads, so 7 becomes "0007" and object names sort in position
        // order.
        transform.name = position.ToString("0000");
    }

    /// <summary>
    /// Clears only the widgets; routePost.transportResources is left intact, which is why Remove
    /// clears that list itself.
    /// </summary>
    public void ResetSlots()
    {
        for (int i = 0; i < slotItems.Count; i++)
        {
            if (slotItems[i].transportResource != null)
            {
                slotItems[i].transportResource = null;
            }
            slotItems[i].Render();
        }
    }

    public void Remove()
    {
        ResetSlots();
        routePost.transportResources.Clear();
        TransportRoutes.RemoveTradingPost(this);
    }

    /// <summary>
    /// After a mode switch, refreshes the limits; if the slot now loads, it copies the storage
    /// amount from any slot holding the same resource type, the slot itself included.
    /// </summary>
    private void OnToggleSlotItem(TransportSlotItem ti)
    {
        CheckSlotTypes();
        if (ti.transportResource.UnloadResource) return;
        for (int i = 0; i < slotItems.Count; i++)
        {
            if (slotItems[i].transportResource == null) continue;
            if (slotItems[i].transportResource.ResourceType.entityType == ti.transportResource.ResourceType.entityType)
            {
                ti.SetStorageValue(slotItems[i].transportResource.StorageAmount);

            }
        }

    }

    private void OnAddSlotItem(TransportSlotItem ti)
    {        
        // Records the slot's list index so SetupExistingTransportResources can put this resource
        // back in the same slot later.
        ti.transportResource.uiSlotIdx = slotItems.IndexOf(ti);
        ti.transportResource.cachedBuilding = routePost.tradingPost;
        routePost.transportResources.Add(ti.transportResource);
        CheckSlotTypes();
        // The last matching slot in list order supplies the value; if only ti matches, it keeps
        // its own amount.
        for (int i = 0; i < slotItems.Count; i++)
        {
            if (slotItems[i].transportResource == null) continue;
            if (slotItems[i].transportResource.ResourceType.entityType == ti.transportResource.ResourceType.entityType)
            {
                ti.SetStorageValue(slotItems[i].transportResource.StorageAmount);
            }
        }

        GameTooltip.Hide(true);
    }

    /// <summary>
    /// Counts filled slots by mode, then on empty slots only disables load once two slots load and
    /// unload once two unload. With two loading and one unloading, empty slots can only be set to
    /// unload.
    /// </summary>
    private void CheckSlotTypes()
    {
        int loadCount = 0;
        int unloadCount = 0;
        for (int i = 0; i < slotItems.Count; i++)
        {
            if (slotItems[i].transportResource == null) continue;
            if (slotItems[i].transportResource.UnloadResource) unloadCount++;
            else loadCount++;
        }
        for (int i = 0; i < slotItems.Count; i++)
        {
            if (slotItems[i].transportResource == null)
            {
                if (loadCount >= 2) slotItems[i].DisableLoad(true);
                else slotItems[i].DisableLoad(false);
                if (unloadCount >= 2) slotItems[i].DisableUnLoad(true);
                else slotItems[i].DisableUnLoad(false);
            }
        }
    }

    /// <summary>
    /// Allows a switch only if the target mode has fewer than two slots. The counts include ti in
    /// its current mode, so an unload slot cannot become load while two slots already load.
    /// </summary>
    private bool OnCanToggleItem(TransportSlotItem ti)
    {
        int loadCount = 0;
        int unloadCount = 0;
        for (int i = 0; i < slotItems.Count; i++)
        {
            if (slotItems[i].transportResource == null) continue;
            if (slotItems[i].transportResource.UnloadResource) unloadCount++;
            else loadCount++;
        }
        if (ti.transportResource.UnloadResource && loadCount >= 2) return false;
        if (!ti.transportResource.UnloadResource && unloadCount >= 2) return false;
        return true;
    }

    private void OnResetSlotItem(TransportSlotItem ti)
    {
        ResetSlot(ti);
        CheckSlotTypes();
    }

    /// <summary>
    /// Removes the resource from the post's list before clearing the slot, so the route stops
    /// carrying it.
    /// </summary>
    public void ResetSlot(TransportSlotItem ti)
    {
        if (ti.transportResource != null)
        {
            routePost.transportResources.Remove(ti.transportResource);
            ti.transportResource = null;
        }
        ti.Render();
    }

    /// <summary>
    /// Accepts every resource choice.
    /// </summary>
    private bool OnSetResource(TransportSlotItem si, ResourceType type, bool leaveRes)
    {
        return true;
    }

    private void OnAmountSliderChanged(TransportSlotItem si)
    {

    }

    /// <summary>
    /// Pushes the changed storage amount to every slot holding the same resource type, si included.
    /// </summary>
    private void OnStorageSliderChanged(TransportSlotItem si)
    {
        for (int i = 0; i < slotItems.Count; i++)
        {
            if (slotItems[i].transportResource == null) continue;
            if (slotItems[i].transportResource.ResourceType.entityType == si.transportResource.ResourceType.entityType)
            {
                slotItems[i].SetStorageValue(si.transportResource.StorageAmount);

            }
        }
    }

    private void RecalculateAmounts(TransportSlotItem si)
    {
        int amount = 0;
        for (int i = 0; i < slotItems.Count; i++)
        {
            if (slotItems[i].transportResource != null) amount += (int)slotItems[i].transportResource.Amount;
        }
        if (amount > 200)
        {
            int leftOvers = 0;

            while (amount > 200)
            {
                for (int i = 0; i < slotItems.Count; i++)
                {
                    if (amount == 200) break;
                    if (slotItems[i].transportResource != null && slotItems[i] != si)
                    {
                        if (slotItems[i].transportResource.Amount > 1f)
                        {
                            slotItems[i].transportResource.Amount--;
                        }
                        else
                        {
                            leftOvers++;
                        }
                        amount--;
                    }
                }
            }

            si.transportResource.Amount -= leftOvers;
            for (int i = 0; i < slotItems.Count; i++)
            {
                if (slotItems[i].transportResource != null)
                    slotItems[i].SetValue(slotItems[i].transportResource.Amount);

            }
        }
    }

    private void OnAmountSliderDragFinished(TransportSlotItem si)
    {
    }
    private void OnStorageSliderDragFinished(TransportSlotItem si)
    {
    }

    /// <summary>
    /// For each stored resource, binds the slot whose index equals uiSlotIdx; IndexOf(slotItems[j])
    /// gives j while no widget is listed twice. A resource whose index is outside the slot range
    /// stays unshown, and when two resources share an index, the later one is bound.
    /// </summary>
    private void SetupExistingTransportResources(TransportRoutePost tRP)
    {
        for (int i = 0; i < tRP.transportResources.Count; i++)
        {
            for (int j = 0; j < slotItems.Count; j++)
            {
                if (tRP.transportResources[i].uiSlotIdx == slotItems.IndexOf(slotItems[j]))
                {
                    slotItems[j].building = tRP.tradingPost;
                    slotItems[j].transportResource = tRP.transportResources[i];
                    slotItems[j].transportResource.cachedBuilding = tRP.tradingPost;
                    slotItems[j].otherRoute = false;
                    slotItems[j].routePost = tRP;
                    slotItems[j].Render();
                    slotItems[j].Hide(false);
                    break;
                }
            }
        }
    }
}
