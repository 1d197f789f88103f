/*
 * Condition that checks whether the human is inside a building. When frontDoorIsEnough is set, the
 * front-door test is tried first. The full IsInside test is used as the fallback.
 */
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using BehaviorDesigner.Runtime;

[TaskCategory("HoW"), TaskDescription("Returns Success if the human is inside.")]
public class HumanIsInside : BasicConditionalTask
{
    public SharedObject humanObject;
    public SharedObject buildingObject;
    public SharedBool frontDoorIsEnough;

    private Human human;
    private Building building;

    public override void OnStart()
    {
        human = (Human)humanObject.Value;

        // building stays null when no building object is given. That null is then passed unchanged
        // to both inside tests.
        if ((buildingObject != null) && buildingObject.Value != null)
        {
            building = (Building)buildingObject.Value;
        }
    }

    public override TaskStatus TaskUpdate()
    {
        // A failed front-door test does not end the check. Control falls through to the full
        // inside test.
        if (frontDoorIsEnough != null && frontDoorIsEnough.Value)
        {
            if (human.IsInsideFrontDoor(building))
            {
                return TaskStatus.Success;
            }
        }

        // Runs in every case where the front-door path did not already return Success.
        if (human.IsInside(building))
        {
            return TaskStatus.Success;
        }

        return TaskStatus.Failure;
    }
}
