/*
 * Storage building with a per-resource blacklist and a per-resource slot quota held in splitList.
 * On placement each known resource type gets a default quota (18 for the big variant, 9 otherwise)
 * unless one is already set, and upgrades copy both collections to the new building. The space
 * overrides refuse blacklisted types and cap space once a type fills its quota of slots, and while
 * GameManager.gameVanish is set the space and add paths substitute EntityType.SmallSoldier for the
 * requested type. Changing the blacklist cancels matching transports, and despawning clears both
 * collections.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class Warehouse : Building
{

    /// <summary>
    /// Resource types refused by the space checks; it is a list, so a type added twice needs two
    /// removals.
    /// </summary>
    public List<EntityType> blackList = new List<EntityType>();
    /// <summary>
    /// Number of storage slots each resource type may use; a value equal to the default maximum (18
    /// big, 9 otherwise) means no cap, and a missing key reads as 0.
    /// </summary>
    public Dictionary<EntityType, int> splitList = new Dictionary<EntityType, int>();



    public override void OnPlaced()
    {
        // An empty map gets the default quota for every resource type; a non-empty one keeps its
        // entries and only missing types get the default.
        if (splitList.Count == 0)
        {
            splitList.Clear();
            foreach (ResourceType rType in GameResources.GetAllTypes())
            {
                splitList.Add(rType.entityType, (this is WarehouseBig) ? 18 : 9);
            }
        }
        else
        {
            foreach (ResourceType rType in GameResources.GetAllTypes())
            {
                if (!splitList.ContainsKey(rType.entityType))
                {
                    splitList.Add(rType.entityType, (this is WarehouseBig) ? 18 : 9);
                }
            }
        }

        // Quotas are filled in before the base placement logic runs.
        base.OnPlaced();
    }

    /// <summary>
    /// Empty here; subclasses can override it.
    /// </summary>
    public virtual void OnTransferHappened()
    { } 
    
    /// <summary>
    /// Copies the blacklist into a new list so the two warehouses do not share it, then rebuilds
    /// the new quota map from the old one, giving 0 for types the old map lacked.
    /// </summary>
    public override void UpgradeInfos(Building newBuilding, Building oldBuilding)
    {
        Warehouse newWarehouse = (Warehouse)newBuilding;
        Warehouse oldWarehouse = (Warehouse)oldBuilding;

        newWarehouse.blackList = new List<EntityType>(oldWarehouse.blackList);

        newWarehouse.splitList.Clear();
        foreach (ResourceType rType in GameResources.GetAllTypes())
        {
            newWarehouse.splitList.Add(rType.entityType, oldWarehouse.GetSlotAmount(rType.entityType));
        }

        base.UpgradeInfos(newBuilding,oldBuilding);

    }


    /// <summary>
    /// TryGetValue leaves amount at 0 for an unknown type, so unlisted types read as quota 0.
    /// </summary>
    public int GetSlotAmount(EntityType type)
    {
        int amount = 0;

        splitList.TryGetValue(type, out amount);

        return amount;
    }

    /// <summary>
    /// The indexer adds a missing type or overwrites an existing one; GameTransports.ResetCanSearch
    /// is called after every change.
    /// </summary>
    public void SetSlotAmount(EntityType type, int amount)
    {
        splitList[type] = amount;

        GameTransports.ResetCanSearch();
    }

    /// <summary>
    /// Blacklisting also drops incoming transports of the type: unassigned ones are removed,
    /// assigned ones flagged as cancelled.
    /// </summary>
    public void AddToBlackList(EntityType type)
    {
        blackList.Add(type);

        CancelIncommingTransportsByEntityType(type);
    }

    /// <summary>
    /// Removing a type from the blacklist cancels outgoing transports of that type, not incoming
    /// ones.
    /// </summary>
    public void RemoveFromBlackList(EntityType type)
    {
        blackList.Remove(type);

        CancelOutgoingTransportsByEntityType(type);
    }

    public bool IsOnBlackList(EntityType type)
    {
        if (blackList.Contains(type))
        {
            return true;
        }

        return false;
    }



    /// <summary>
    /// The blacklist is checked against the requested type before any gameVanish substitution.
    /// </summary>
    public override bool SpaceForResource(EntityType type, int amount, SlotType slotType)
    {

        if (IsOnBlackList(type))
        {
            return false;
        }

        if (GameManager.gameVanish)
        {
            type = EntityType.SmallSoldier;
        }
        return base.SpaceForResource(type, amount, slotType);
    }


    public virtual float SpaceAmountForResourceWithoutBlacklist(EntityType type, SlotType slotType)
    {
        if (GameManager.gameVanish)
        {
            type = EntityType.SmallSoldier;
        }
        return base.SpaceAmountForResource(type, slotType);
    }

    public override float SpaceAmountForResource(EntityType type, SlotType slotType)
    {
        if (IsOnBlackList(type))
        {
            return 0;
        }

        // A quota below the default maximum acts as a cap. Example: small warehouse, quota 3,
        // three slots of the type in use: all three full gives 0, otherwise only the free room in
        // those existing slots counts. With fewer slots than the quota, or a quota at the maximum,
        // the base calculation decides.
        if (GetSlotAmount(type) < ((this is WarehouseBig) ? 18 : 9))
        {
            int amount = GetSlotAmount(type);

            if (amount <= GetAmountOfStorageSlotsByEntityType(type))
            {
                if (GetAmountOfFullStorageSlotsByEntityType(type) >= amount)
                { return 0f; }

                return FreeSpaceAmountForExistingStorageSlots(type, slotType);
            }

        }

        // The gameVanish substitution happens only on this fall-through path, after the blacklist
        // and quota checks.
        if (GameManager.gameVanish)
        {
            type = EntityType.SmallSoldier;
        }
        return base.SpaceAmountForResource(type, slotType);
    }


    /// <summary>
    /// Performs only the gameVanish substitution; blacklist and quota are not checked here.
    /// </summary>
    public override bool AddResource(Human human, EntityType type, float amount, SlotType slotType = SlotType.ForStorage, int slotIdx = -1)
    {
        if (GameManager.gameVanish)
        {
            type = EntityType.SmallSoldier;
        }
        return base.AddResource(human, type, amount, slotType, slotIdx);
    }

    private void CancelIncommingTransportsByEntityType(EntityType type)
    {
        // Iterates a separate list, so RemoveTransportById changing GameTransports.TransportList
        // does not disturb the loop.
        List<GameTransport> transportList = new List<GameTransport>(GetIncommingTransportsByEntityType(type));

        for (int i = 0; i < transportList.Count; i++)
        {

            // Unassigned transports are deleted outright; assigned ones are only flagged as
            // cancelled.
            if (!transportList[i].Occupied)
            {
                GameTransports.RemoveTransportById(transportList[i].TransportId);
            }
            else if (transportList[i].Occupied)
            {
                transportList[i].Canceled = true;
            }
        }

    }

    private void CancelOutgoingTransportsByEntityType(EntityType type)
    {
        List<GameTransport> transportList = new List<GameTransport>(GetOutgoingTransportsByEntityType(type));

        for (int i = 0; i < transportList.Count; i++)
        {

            // Assigned transports are cancelled and marked for removal only while their carrier
            // holds no goods; ones already carrying goods are left as they are.
            if (!transportList[i].Occupied)
            {
                GameTransports.RemoveTransportById(transportList[i].TransportId);
            }
            else if (transportList[i].Occupied && !((Human)transportList[i].OccupiedBy).IsCarryGoods())
            {
                transportList[i].Canceled = true;
                transportList[i].RemoveAfterCancel = true;
                transportList[i].CancelType = TransportCancelType.RemoveAfterCancel;
            }
        }

    }

    /// <summary>
    /// Transports whose destination is this warehouse and whose resource matches the type.
    /// </summary>
    private List<GameTransport> GetIncommingTransportsByEntityType(EntityType type)
    {
        List<GameTransport> transportList = new List<GameTransport>();

        for (int i = 0; i < GameTransports.TransportList.Count; i++)
        {
            if (GameTransports.TransportList[i].ToEntityId == this.EntityId && GameTransports.TransportList[i].ResourceEntityType == type)
            {
                transportList.Add(GameTransports.TransportList[i]);
            }
        }

        return transportList;
    }
    /// <summary>
    /// Transports leaving this warehouse with the type; pickups from the ground are excluded.
    /// </summary>
    private List<GameTransport> GetOutgoingTransportsByEntityType(EntityType type)
    {
        List<GameTransport> transportList = new List<GameTransport>();

        for (int i = 0; i < GameTransports.TransportList.Count; i++)
        {
            if (GameTransports.TransportList[i].FromId == this.EntityId && !GameTransports.TransportList[i].fromGround && GameTransports.TransportList[i].ResourceEntityType == type)
            {
                transportList.Add(GameTransports.TransportList[i]);
            }
        }

        return transportList;
    }


    /// <summary>
    /// Clears both collections after the base despawn, so the next OnPlaced sees an empty map and
    /// assigns fresh default quotas.
    /// </summary>
    protected override void OnDespawned()
    {
        base.OnDespawned();

        splitList.Clear();
        blackList.Clear();
    }

}
