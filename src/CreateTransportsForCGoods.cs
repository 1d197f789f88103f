/*
 * Behavior Designer action that tops up a building's consumption goods by ordering one-unit
 * transports. OnStart reads the building from the shared variable, and each update walks the
 * building type's consumption goods, comparing the stored amount in the consumption slot against
 * the configured maximum. Unfinished buildings succeed at once without ordering anything. The task
 * returns Success in every case, optionally handing its priority to the building's incoming
 * transports afterwards.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
[TaskCategory("HoW"), TaskDescription("Create transports for building consumption goods.")]
public class CreateTransportsForCGoods : BasicActionTask
{
    public SharedObject buildingObject;
    private Building building;

    public SharedInt prio;
    public SharedBool prioUpdateAfter;
    [BehaviorDesigner.Runtime.Tasks.TooltipAttribute("Create transports if storage percentage (1 = 100%) is below")]
    public SharedFloat amountBelow = 0.5f;

    public override void OnStart()
    {
        building = (Building)buildingObject.Value;
    }

    public override TaskStatus TaskUpdate()
    {
        if (building.Unfinished)
        {
            return TaskStatus.Success;
        }

        int amount = 0;

        for (int i = 0; i < building.BuildingType.consumptionGoods.Length; i++)
        {
            float currentAmount = building.GetAmountOfStorageResource(building.BuildingType.consumptionGoods[i].resource.ResourceType.entityType, SlotType.ForConsumption);
            float maxAmount = building.BuildingType.consumptionGoods[i].resource.Amount;

            // The tree sets the threshold (amountBelow); a maximum of 0 with current stock 0 gives
            // NaN, which orders nothing.
            if (currentAmount / maxAmount <= amountBelow.Value)
            {

                // Transports already heading to this building for the resource are subtracted, so
                // a later update does not order the same shortfall again.
                int transportAmount = GameTransports.GetTransportAmountByToEntityId(building.BuildingType.consumptionGoods[i].resource.ResourceType.entityType, building.EntityId);

                // Example: maximum 10, stock 3.5, 2 in transit: floor(6.5) - 2 = 4 new transports.
                // A zero or negative result makes the loop below run no times.
                amount = Mathf.FloorToInt(maxAmount - currentAmount) - transportAmount;

             


                for (int k = 0; k < amount; k++)
                {
                    // Each transport moves one unit from the linked main building into this
                    // building's consumption slot, with the good's distribution flags and the
                    // task's priority.
                    GameTransport newTransport = GameTransports.AddTransport(
                    "cGoodsTask",
                    building.linkedMainBuildingEntityId,
                    0,
                    building.EntityId,
                    building.BuildingType.consumptionGoods[i].resource.ResourceType.entityType,
                    1,
                    false,
                    SlotType.ForConsumption,
                    building.BuildingType.consumptionGoods[i].forDistribution,
                    building.BuildingType.consumptionGoods[i].getOnlyFromDistributer,
                    building.BuildingType.consumptionGoods[i].onlyTransportByInhabitants,
                    prio.Value);

                    newTransport.onlyInFreetime = building.BuildingType.consumptionGoods[i].getOnlyWhenFreetime;
                }
            }
        }


        // When enabled, GameTransports applies the task's priority to this building's incoming
        // transports after any new ones were added.
        if (prioUpdateAfter.Value)
        {
            GameTransports.SetPriorityOnIncommingTransports(building, prio.Value);
        }

        return TaskStatus.Success;
    }
}
