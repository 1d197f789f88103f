/*
 * Keeps one building storage slot at a requested amount of a resource by creating and cancelling
 * one-unit transports in the shared GameTransports list. UpdateTransports counts the transports
 * aimed at or leaving this slot. It then either tops the slot up toward SendAmount and ships any
 * surplus out, or, right after BuyResource has been switched on, clears incoming transports and
 * ships the whole slot out. Reset zeroes the target and empties the slot in the same way.
 * Transports are tied to the slot through toSlotIdx or fromSlotIdx, which the two private scans
 * match along with the building id.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class GameSendResource
{
    public ResourceType ResourceType;
    public float SendAmount = 0f;

    public bool sendForever;

    public int storageSlotIdx;
    public int uiSlotIdx;

    /// <summary>
    /// The setter stores the previous value in lastBuyResource, which is how UpdateTransports
    /// detects a fresh switch; setting the same value twice makes the two fields equal again.
    /// </summary>
    public bool BuyResource
    {
        get
        {
            return buyResource;
        }
        set
        {
            lastBuyResource = buyResource;
            buyResource = value;
        }
    }

    public bool lastBuyResource;
    public bool buyResource;
    public Building cachedBuilding;
    public bool pause;

    public int amountToTrade;

    public GameSendResource(EntityType entityType)
    {
        SetResource(entityType);
    }

    public void SetResource(EntityType entityType)
    {
        this.ResourceType = GameResources.GetResourceTypeByEntityType(entityType);
        SendAmount = 0;
    }

    /// <summary>
    /// cachedBuilding must be set before this is called, because the helpers it calls also read it.
    /// </summary>
    public void UpdateTransports()
    {
        int buildingId = cachedBuilding.EntityId;

        StorageSlot slot = cachedBuilding.GetStorageSlotByIndex(storageSlotIdx);

        List<GameTransport> incommingTransport = GetIncommingTransports(cachedBuilding);


        //buy resource
        if (BuyResource)
        {
            // Runs only when the last set changed the flag from false to true; while buying stays
            // on, later passes do nothing.
            if (lastBuyResource != buyResource)
            {
                if (incommingTransport.Count > 0)
                {
                    RemoveIncommingTransports(incommingTransport.Count);
                }

                if (slot != null)
                {
                    int outgoingTransportsAmount = GetOutgoingTransports(cachedBuilding).Count;
                    // Ships every unit not already leaving; for example, a slot holding 6 with 2
                    // outgoing transports gets 4 more.
                    int amountToSend = (int)slot.Amount - outgoingTransportsAmount;

                    if (amountToSend > 0)
                    {
                        for (int i = 0; i < amountToSend; i++)
                        {
                            GameTransport t2 = GameTransports.AddTransport("gameSendResourceOut", cachedBuilding.linkedMainBuildingEntityId, cachedBuilding.EntityId, 0, slot.ResourceType.entityType, 1, false, slot.ResourceType.defaultSlotType);
                            // fromSlotIdx makes the next outgoing count include these, and
                            // toSlotIdx -1 keeps them out of the incoming scan.
                            t2.fromSlotIdx = storageSlotIdx;
                            t2.toSlotIdx = -1;
                        }
                    }
                }
            }
        }
        else
        {
            // Starts at minus the incoming count, so after the shortfall is added it is the part
            // of the shortfall not yet covered by transports.
            int amoutOfTransportsNeeded = incommingTransport.Count * -1;

            // A slot holding a different resource type counts as empty here.
            int diff = (int)SendAmount - ((slot != null && slot.ResourceType == ResourceType) ? (int)slot.Amount : 0);

            //SendAmount is more than resource available -> add incomming store resource transports
            if (diff > 0)
            {
                // Example: SendAmount 5, slot holding 2 and 1 incoming transport gives -1 + 3 = 2,
                // so two transports are added.
                amoutOfTransportsNeeded += diff;
            }

            //add transports
            if (amoutOfTransportsNeeded > 0)
            {
                AddTransports(cachedBuilding.linkedMainBuildingEntityId, amoutOfTransportsNeeded, cachedBuilding.EntityId);
            }
            else
            {
                // This is now the number of incoming transports beyond the shortfall; for example,
                // SendAmount 5, slot holding 5 and 2 incoming gives 2 to cancel.
                amoutOfTransportsNeeded *= -1;

                //remove not used transports
                if (amoutOfTransportsNeeded > 0)
                {
                    RemoveIncommingTransports(amoutOfTransportsNeeded);
                }



                if (slot != null)
                {
                    // This is the surplus above SendAmount that is not already leaving; for
                    // example, slot 8, SendAmount 5 and 1 outgoing gives 2 new transports.
                    int amountToSend = (int)(slot.Amount - SendAmount - GetOutgoingTransports(cachedBuilding).Count);

                    if (amountToSend > 0)
                    {
                        for (int i = 0; i < amountToSend; i++)
                        {
                            GameTransport t = GameTransports.AddTransport("gameSendResourceIn", cachedBuilding.linkedMainBuildingEntityId, cachedBuilding.EntityId, 0, slot.ResourceType.entityType, 1, false, slot.ResourceType.defaultSlotType);
                            t.fromSlotIdx = storageSlotIdx;
                            t.toSlotIdx = -1;
                        }
                    }
                }
            }
        }

    }

    /// <summary>
    /// Counts are taken before anything is removed, and the outgoing count keeps units that are
    /// already leaving from being sent twice.
    /// </summary>
    public void Reset(Building building)
    {
        SendAmount = 0;

        int outgoingTransportsAmount = GetOutgoingTransports(building).Count;
        int incommingTransportsAmount = GetIncommingTransports(building).Count;

        if (incommingTransportsAmount > 0)
        {
            RemoveIncommingTransports(incommingTransportsAmount);
        }

        StorageSlot slot = building.GetStorageSlotByIndex(storageSlotIdx);

        if (slot != null)
        {
            int amountToSend = (int)slot.Amount - outgoingTransportsAmount;

            if (amountToSend > 0)
            {
                for (int i = 0; i < amountToSend; i++)
                {
                    GameTransport t = GameTransports.AddTransport("gameSendResourceReset", building.linkedMainBuildingEntityId, building.EntityId, 0, slot.ResourceType.entityType, 1, false, slot.ResourceType.defaultSlotType);
                    t.fromSlotIdx = storageSlotIdx;
                    t.toSlotIdx = -1;
                }
            }

            // Puts the slot back to its resource's default slot type after it has been emptied.
            slot.slotType = slot.ResourceType.defaultSlotType;
        }

    }

    /// <summary>
    /// Creates amount transports of one unit each, bound to this slot through toSlotIdx, with slot
    /// type ForStorage, so GetIncommingTransports finds them.
    /// </summary>
    private void AddTransports(int townId, int amount, int entityId)
    {
        int diff = amount;

        for (int i = 0; i < diff; i++)
        {
            GameTransport t = null;
            t = GameTransports.AddTransport("gameSendResourceAdd", townId, 0, entityId, ResourceType.entityType, 1, false, SlotType.ForStorage);
            t.toSlotIdx = storageSlotIdx;
            t.fromSlotIdx = -1;
        }
    }

    /// <summary>
    /// Cancels up to amount incoming transports in three passes: unoccupied ones are deleted
    /// outright, then occupied ones whose carrier holds no goods are marked Canceled, then those
    /// already carrying goods. A Canceled transport counts as removed at once. Asking for more than
    /// exist stops when the list runs out.
    /// </summary>
    private void RemoveIncommingTransports(int amount)
    {
        int diff = amount;
        int removed = 0;
        //handle transports which dont have an occupier yet
        List<GameTransport> transports = new List<GameTransport>(GetIncommingTransports(cachedBuilding));
        for (int i = 0; i < transports.Count; i++)
        {
            if (diff == removed)
            {
                break;
            }

            if (!transports[i].Occupied)
            {
                GameTransports.RemoveTransportById(transports[i].TransportId);
                removed += 1;
            }
        }

        //remove transport, which is only goign to take ressource from slot. the slot had to be full.
        if (removed < diff)
        {
            for (int i = 0; i < transports.Count; i++)
            {
                if (diff == removed)
                {
                    break;
                }

                // The occupier is cast to Human, so an occupier of any other type throws
                // InvalidCastException.
                if (transports[i].Occupied && !((Human)transports[i].OccupiedBy).IsCarryGoods())
                {
                    transports[i].Canceled = true;
                    removed += 1;
                }
            }
        }


        //remove transports which are already start collectiong our resources
        if (removed < diff)
        {
            for (int i = 0; i < transports.Count; i++)
            {
                if (diff == removed)
                {
                    break;
                }

                if (transports[i].Occupied && ((Human)transports[i].OccupiedBy).IsCarryGoods())
                {
                    transports[i].Canceled = true;
                    removed += 1;
                }
            }
        }
    }

    /// <summary>
    /// Scans the whole shared transport list on every call and matches both building id and slot
    /// index, so other slots of the same building are not counted.
    /// </summary>
    private List<GameTransport> GetIncommingTransports(Building building)
    {
        List<GameTransport> transports = new List<GameTransport>();

        for (int i = 0; i < GameTransports.TransportList.Count; i++)
        {
            if (GameTransports.TransportList[i].ToEntityId == building.EntityId && GameTransports.TransportList[i].toSlotIdx == storageSlotIdx)
            {
                transports.Add(GameTransports.TransportList[i]);
            }
        }

        return transports;
    }

    /// <summary>
    /// Matches FromId and fromSlotIdx, which is how transports created with fromSlotIdx =
    /// storageSlotIdx are counted as outgoing.
    /// </summary>
    private List<GameTransport> GetOutgoingTransports(Building building)
    {
        List<GameTransport> transports = new List<GameTransport>();

        for (int i = 0; i < GameTransports.TransportList.Count; i++)
        {
            if (GameTransports.TransportList[i].FromId == building.EntityId && GameTransports.TransportList[i].fromSlotIdx == storageSlotIdx)
            {
                transports.Add(GameTransports.TransportList[i]);
            }
        }

        return transports;
    }
}
