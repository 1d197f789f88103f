/*
 * Puts a resource into a building, then clears the human's transport and carried resource. OnStart
 * picks the source: an explicit setResource wins, otherwise the transport from transportObject is
 * used. TaskUpdate resolves the type, amount, slot type and source slot, and fails if the
 * building's AddResource returns false. On success it may queue a distribution transport and
 * remove a matching transport from the building before clearing the human's state.
 */
using BehaviorDesigner.Runtime.Tasks;
using TooltipAttribute = BehaviorDesigner.Runtime.Tasks.TooltipAttribute;
using UnityEngine;

[TaskCategory("HoW")]
[TaskDescription("Add resource to building by transport.")]
public class HumanAddResourceToBuildingTask : BasicActionTask {

    public BehaviorDesigner.Runtime.SharedObject buildingObject;
	public BehaviorDesigner.Runtime.SharedObject humanObject;
    public BehaviorDesigner.Runtime.SharedSystemObject transportObject;
    [Tooltip("Use explicit Resource. Transport will be ignored.")]
    public BehaviorDesigner.Runtime.SharedGameResource setResource;
    [Tooltip("Only used if Resource is set")]
    public BehaviorDesigner.Runtime.SharedSlotType setSlotType;
    [Tooltip("Explecit remove a transport (used For Robbery)")]
    public BehaviorDesigner.Runtime.SharedBool removeTransport;

    private Human human;
	private GameTransport transport;
	private Building building;

	public override void OnStart()
	{
		human = (Human)humanObject.Value;
        // transport is forced to null when an explicit resource is set. This also keeps the
        // distribution step below from running for that resource.
        if(setResource.Value == null) {
            transport = (GameTransport)transportObject.Value;
        } else {
            transport = null;
        }
        building = (Building)buildingObject.Value;
	}

	override public TaskStatus TaskUpdate()
	{
        EntityType res;
        float amount = 0;
        SlotType slotType;
        // The source slot index stays -1 unless a transport supplies its toSlotIdx.
        int fromSlotIdx = -1;

        if (setResource.Value == null) {
            if (transport != null) {
                res = transport.ResourceEntityType;
                amount = transport.Amount;
                slotType = transport.transportType;
                fromSlotIdx = transport.toSlotIdx;
            } else {
                res = human.carryResource.ResourceType.entityType;
                amount = human.carryResource.Amount;
                slotType = setSlotType.Value;
            }
        } else {
            res = setResource.Value.ResourceType.entityType;
            amount = setResource.Value.Amount;
            slotType = setSlotType.Value;
        }

        var success = building.AddResource(human, res, amount, slotType, fromSlotIdx);

        // This early return happens before RemoveTransport and UnsetCarryResource, so a rejected
        // add leaves the human's transport and carried resource in place.
        if (!success) {
            return TaskStatus.Failure;
        }

        // A transport flagged createDistributionTransport spawns a new one for the same target
        // entity, resource, amount and transport type, and that new transport is marked
        // forDistribution.
        if (transport != null && transport.createDistributionTransport) {
            var newTransport = GameTransports.AddTransport("addResourceTaskDistibution", human.homeTownEntityId, transport.ToEntityId, 0,
                transport.ResourceEntityType, transport.Amount, false, transport.transportType, false, false, false, 0);
            newTransport.forDistribution = true;
        }

        if (removeTransport.Value) {
            // This runs only when removeTransport is set, using the resolved resource, amount and
            // slot type.
            building.RemoveTransportFromBuilding(res, amount, slotType, false);
        }

        human.RemoveTransport();
        human.UnsetCarryResource();

        return TaskStatus.Success;

    }
}
