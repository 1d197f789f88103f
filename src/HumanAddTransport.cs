/*
 * Builds an occupied transport between two buildings for the shared human's home town. It makes
 * that transport the human's current transport, registers it with GameTransports, and always
 * succeeds.
 */
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

[TaskCategory("HoW")]
[TaskDescription("Returns success and the building with the needed resource if available.")]
public class HumanAddTransport : BasicActionTask {

    public BehaviorDesigner.Runtime.SharedObject humanObject;
    public BehaviorDesigner.Runtime.SharedObject fromBuildingObject;
    public BehaviorDesigner.Runtime.SharedObject toBuildingObject;
    public BehaviorDesigner.Runtime.SharedGameResource resource;
    public BehaviorDesigner.Runtime.SharedSlotType slotType;

    private Human human;
    private Building fromBuilding;
    private Building toBuilding;

    public override void OnStart()
	{
        human = (Human)humanObject.Value;
        fromBuilding = (Building)fromBuildingObject.Value;
        toBuilding = (Building)toBuildingObject.Value;
    }

    override public TaskStatus TaskUpdate()
	{
        // The resource amount goes through an int cast, so a fractional amount such as 2.9 becomes
        // 2.
        var transport = new GameTransport(human.homeTownEntityId, fromBuilding.EntityId, toBuilding.EntityId, resource.Value.ResourceType.entityType, (int)resource.Value.Amount, slotType.Value, false, false);
        // Occupied and OccupiedBy are set before AddTransport, so the transport is already
        // assigned to this human when it is registered.
        transport.Occupied = true;
        transport.OccupiedBy = human;
        human.currentTransport = transport;

        GameTransports.AddTransport(transport, false);

        return TaskStatus.Success;
    }
}
