/*
 * Action task that puts a one-unit GameResource into the shared freeRes for a stored resource type
 * the warehouse reports as available in storage slots, returning Failure when none qualifies.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Get randomressource wich is free to have")]

public class WarehouseGetRandomStorageResource : BasicActionTask
{
    public SharedObject buildingObject;
    public SharedGameResource freeRes;

    Warehouse building;

    public override void OnStart()
    {
        building = (Warehouse)buildingObject.Value;
        // Clearing here lets the null check in TaskUpdate tell that nothing matched.
        freeRes.Value = null;
    }

    public override TaskStatus TaskUpdate()
    {
        for (int i = 0; i < building.storage.Count; i++)
        {
            // Later matches overwrite earlier ones, so the result is the last qualifying entry in
            // storage order.
            if(building.ResourceIsAvailable(building.storage[i].ResourceType.entityType, 1, SlotType.ForStorage, false))
            {
                freeRes.Value = new GameResource(building.storage[i].ResourceType);
                freeRes.Value.Amount = 1;
            }
        }

        if (freeRes.Value == null)
            return TaskStatus.Failure;
        else
            return TaskStatus.Success;
    }

}
