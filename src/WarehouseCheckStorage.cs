/*
 * Action task that sends blacklisted resources held in a warehouse back to its linked main
 * building. For each storage entry outside build-up slots whose resource type is blacklisted, it
 * subtracts the transports already leaving the warehouse from the stored amount and queues one
 * single-unit transport per remaining unit. It returns Success whatever it finds.
 */
using System.Collections.Generic;
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Check storage")]

public class WarehouseCheckStorage : BasicActionTask
{
    public SharedObject buildingObject;

    Warehouse building;

    List<GameTransport> allTransportsFound = new List<GameTransport>();

    public override void OnStart()
    {
        building = (Warehouse)buildingObject.Value;
    }

    public override TaskStatus TaskUpdate()
    {
        for (int i = 0; i < building.storage.Count; i++)
        {
            // Entries in ForBuildUp slots are left alone; the bound check means an entry whose
            // PositionIndex lies beyond slotPositions is not looked up there and is still
            // processed.
            if (building.storage[i].PositionIndex < building.slotPositions.Length && building.slotPositions[building.storage[i].PositionIndex].slotType == SlotType.ForBuildUp)
                continue;
            if (building.IsOnBlackList(building.storage[i].ResourceType.entityType))
            {
                List<GameTransport> tranports = GetOutgoingTransports(building.storage[i].PositionIndex);
                // Example: 4 units stored with 1 outgoing transport gives 3 new transports; a
                // result of zero or less queues none.
                int amount = (int)building.storage[i].Amount - tranports.Count;
                if (amount > 0)
                {
                    for (int j = 0; j < amount; j++)
                    {
                        //return res to parent building
                        GameTransport transport = GameTransports.AddTransport("checkWarehouseStorage", building.linkedMainBuildingEntityId, building.EntityId, 0, building.storage[i].ResourceType.entityType, 1, false, building.storage[i].ResourceType.defaultSlotType, false, false, false);
                        transport.priority = 3;
                        // The source slot index ties each transport to this storage entry.
                        transport.fromSlotIdx = building.storage[i].PositionIndex;
                        transport.toSlotIdx = -1;
                    }
                }
            }
        }

        return TaskStatus.Success;
    }

    /// <summary>
    /// Collects every transport in GameTransports.TransportList whose FromId is this warehouse,
    /// replacing allTransportsFound with a fresh list on each call.
    /// </summary>
    List<GameTransport> GetOutgoingTransports(int storageSlotIdx)
    {
        allTransportsFound = new List<GameTransport>();
        for (int i = 0; i < GameTransports.TransportList.Count; i++)
        {
            if (GameTransports.TransportList[i].FromId == building.EntityId)
            {
                allTransportsFound.Add(GameTransports.TransportList[i]);
            }
        }
        return allTransportsFound;
    }
}
