/*
 * Walks the hall's storage slots, skipping build-up slots and any slot that already has a
 * send-resource order. For each remaining slot, it queues single-unit transports from the hall to
 * itself until every stored unit is matched by an outgoing transport of that resource type. It
 * always reports Success.
 */
using System.Collections.Generic;
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Check Hall Trades")]
public class HallCheckTrades : BasicActionTask 
{
	public SharedObject buildingObject;

	Hall building;

	public override void OnStart()
	{
		building = (Hall)buildingObject.Value;
	}

	public override TaskStatus TaskUpdate()
	{
		for (int i = 0; i < building.storage.Count; i++)
		{
			if (building.storage[i].slotType == SlotType.ForBuildUp)
			{
				continue;
			}

			GameSendResource sendResource = FindSendResource(building.storage[i]);
			if (sendResource == null)
			{
				// The amount is truncated to an int. Example: 5 stored and 2 outgoing transports
				// of that type queue 3 more; if the transports already equal or exceed the amount,
				// none are queued.
				int rCount = (int)building.storage[i].Amount;
				// Outgoing transports are counted per resource type across the whole hall, not per
				// slot.
				var outGoingTransports = GetOutgoingTransports(building.storage[i].ResourceType.entityType);
				rCount = rCount - outGoingTransports.Count;

				if (rCount > 0)
				{
					for (int j = 0; j < rCount; j++)
					{
						GameTransport gameTransport = GameTransports.AddTransport("checkHallTrades", building.EntityId, building.EntityId, 0, building.storage[i].ResourceType.entityType, 1, false, building.storage[i].ResourceType.defaultSlotType, false, false, false, 0);
						// Each transport leaves from this slot and has no destination slot index.
						gameTransport.fromSlotIdx = building.storage[i].PositionIndex;
						gameTransport.toSlotIdx = -1;
					}
				}
			}
		}
		return TaskStatus.Success;
	}

    List<GameTransport> GetOutgoingTransports(EntityType entityType)
    {
        List<GameTransport> list = new List<GameTransport>();
        for (int i = 0; i < GameTransports.TransportList.Count; i++)
        {
            if (GameTransports.TransportList[i].FromId == building.EntityId && GameTransports.TransportList[i].ResourceEntityType == entityType)
            {
                list.Add(GameTransports.TransportList[i]);
            }
        }
        return list;
    }

    /// <summary>
    /// Finds the send-resource order bound to the slot by its storage index, or returns null.
    /// </summary>
    GameSendResource FindSendResource(StorageSlot forSlot)
	{
		for (int i = 0; i < building.sendResources.Count; i++)
		{
			if (building.sendResources[i].storageSlotIdx == forSlot.PositionIndex)
			{
				return building.sendResources[i];
			}
		}
		return null;
	}
}
