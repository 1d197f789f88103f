/*
 * Holds one resource entry for a transport building: its type, an amount, a storage amount, and
 * slot indices for storage and UI. It also keeps an unload flag whose setter saves the previous
 * value. SetResource and Reset zero Amount. The private helpers create one-unit incoming
 * transports for the slot, cancel incoming ones in the same three-pass order used by
 * GameSendResource, and find transports tied to the slot by building id and slot index.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameTransportResource {

    public ResourceType ResourceType;
    public float Amount = 0f;
    public float StorageAmount = 0f;

    public int storageSlotIdx;
    public int uiSlotIdx;
    
    /// <summary>
    /// The setter copies the old value into lastUnloadResource before storing the new one, so a
    /// change can be detected by comparing the two fields.
    /// </summary>
    public bool UnloadResource
    {
        get
        {
            return unloadResource;
        }
        set
        {
            lastUnloadResource = unloadResource;
            unloadResource = value;
        }
    }

    public bool lastUnloadResource;
    public bool unloadResource;
    public Building cachedBuilding;

    public GameTransportResource(EntityType entityType)
    {
        SetResource(entityType);
    }

    public void SetResource(EntityType entityType)
    {
        this.ResourceType = GameResources.GetResourceTypeByEntityType(entityType);
        Amount = 0;
    }

    /// <summary>
    /// Only Amount is cleared; the building argument and any existing transports are not touched.
    /// </summary>
    public void Reset(Building building)
    {
        Amount = 0;
    }

    private void AddTransports(int townId, int amount, int entityId)
    {
        int diff = amount;

        for (int i = 0; i < diff; i++)
        {
            GameTransport t = null;
            t = GameTransports.AddTransport("gameTransportResourceAdd", townId, 0, entityId, ResourceType.entityType, 1, false, SlotType.ForStorage);
            t.toSlotIdx = storageSlotIdx;
            t.fromSlotIdx = -1;
        }
    }

    /// <summary>
    /// Deletes unoccupied transports first, then cancels occupied ones whose carrier holds no
    /// goods, then those already carrying, stopping once amount is reached. Occupiers are cast to
    /// Human, so any other type throws InvalidCastException.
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
        if(removed < diff)
        {
            for (int i = 0; i < transports.Count; i++)
            {
                if (diff == removed)
                {
                    break;
                }

                if (transports[i].Occupied && !((Human)transports[i].OccupiedBy).IsCarryGoods())
                {
                    transports[i].Canceled = true;
                    removed += 1;
                }
            }
        }


        //remove transports which are already start collectiong our resources
        if(removed < diff)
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
    /// Matches both building id and slot index, so only transports bound to this entry's slot are
    /// returned.
    /// </summary>
    private List<GameTransport> GetIncommingTransports(Building building)
    {
        List<GameTransport> transports = new List<GameTransport>();

        for (int i = 0; i < GameTransports.TransportList.Count; i++)
        {
            if(GameTransports.TransportList[i].ToEntityId == building.EntityId && GameTransports.TransportList[i].toSlotIdx == storageSlotIdx)
            {
                transports.Add(GameTransports.TransportList[i]);
            }
        }

        return transports;
    }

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
