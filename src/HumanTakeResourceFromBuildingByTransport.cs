/*
 * Moves a resource from a building's storage into the human's carried load. With getResource
 * unset, the type, amount, slot type and slot index come from the shared transport. With
 * getResource set, that resource and getSlotType are used and the transport is ignored. The
 * building is checked for availability before anything is taken. A shortfall fails the task, and
 * in transport mode it also removes the human's transport.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

[TaskCategory("HoW")]
[TaskDescription("Take resource from building by transport. Take Resource if transportObject is null")]
public class HumanTakeResourceFromBuildingByTransport : BasicActionTask
{
    public SharedObject buildingObject;
    public SharedObject humanObject;
    public SharedSystemObject transportObject;
    [BehaviorDesigner.Runtime.Tasks.Tooltip("Use explicit Resource. Transport will be ignored.")]
    public SharedGameResource getResource;
    [BehaviorDesigner.Runtime.Tasks.Tooltip("Only used if Resource is set")]
    public SharedSlotType getSlotType;
    [BehaviorDesigner.Runtime.Tasks.Tooltip("Explecit remove a transport (used For Robbery)")]
    public SharedBool removeTransport;
    [BehaviorDesigner.Runtime.Tasks.Tooltip("Do not show carrying the resource")]
    public SharedBool dontShowCarrying;

    private Human human;
    private Building building;
    private GameTransport transport;

    public override void OnStart()
    {
        human = (Human)humanObject.Value;
        // The transport is read only in transport mode, so transportObject may be left unset when
        // an explicit resource is given.
        if (getResource.Value == null) { transport = (GameTransport)transportObject.Value; }
        building = (Building)buildingObject.Value;
    }

    public override TaskStatus TaskUpdate()
    {
        EntityType entityType;
        float resourceAmount = 0f;
        SlotType slotType;
        // In explicit-resource mode this stays -1 and is passed as the slot index to TakeResource.
        int slotIndex = -1;

        if (getResource.Value == null)
        {
            entityType = transport.ResourceEntityType;
            resourceAmount = transport.Amount;
            slotType = transport.transportType;
            slotIndex = transport.fromSlotIdx;
        }
        else
        {
            entityType = getResource.Value.ResourceType.entityType;
            resourceAmount = getResource.Value.Amount;
            slotType = getSlotType.Value;
        }

        // This check runs before TakeResource, so a failure here returns without calling
        // TakeResource at all.
        if (!building.ResourceIsAvailable(entityType, resourceAmount, slotType, true))
        {
            if (getResource.Value == null)
            {
                Debug.LogWarning(string.Format("{0}:Can't pickup {1} from {2} with transport. Not enough in storage! (Maybe transport bug). Transport: {3}", (human.CachedTransform), entityType, building, human.currentTransport));
                human.RemoveTransport();
            }
            return TaskStatus.Failure;
        }

        // A positive return value is treated below as a shortfall.
        float amountLeft = building.TakeResource(entityType, resourceAmount, slotType, slotIndex, false);

        // Explicit remove transport from building
        if (removeTransport.Value) { building.RemoveTransportFromBuilding(entityType, resourceAmount, slotType, true); }

        // This failure comes after the take and the optional transport removal, so neither is
        // rolled back.
        if (amountLeft > 0)
        {
            if (getResource.Value == null)
            {
                Debug.LogWarning(string.Format("{0}:Can't pickup {1} from {2} with transport. Not enough in storage! (Maybe transport bug). Transport: {3}", (human.CachedTransform), entityType, building, human.currentTransport));
                human.RemoveTransport();
            }
            else
            {
                Debug.LogWarning(string.Format("{0}: Can't pickup {1} from {2} without transport. Not enough in storage! (Maybe transport bug)", (human.CachedTransform), entityType, building));
            }
            return TaskStatus.Failure;
        }
        
        // With dontShowCarrying, the load is set with false whatever amountLeft is. Otherwise it
        // is set with true only when amountLeft is exactly 0. Positive values have already
        // returned, so only a negative amountLeft skips setting the carry.
        if (dontShowCarrying.Value)
        {
            human.SetCarryResource(entityType, resourceAmount, false);
        }
        else if (amountLeft == 0)
        {
            human.SetCarryResource(entityType, resourceAmount, true);
        }

        return TaskStatus.Success;
    }
}
