/*
 * Succeeds when the human's occupiedInsideBuilding is the same object as the building from the
 * shared variable.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;

[TaskCategory ("HoW")]
[TaskDescription ("Is occupied inside building the target building?")]
public class HumanOccupiedInsideBuildingIsBuilding : BasicConditionalTask
{
    public SharedObject humanObject;
    public SharedObject buildingObject;

    private Human human;
    private Building building;

    public override void OnStart ()
    {
        human = (Human)humanObject.Value;
        building = (Building)buildingObject.Value;
    }

    public override TaskStatus TaskUpdate ()
    {
        // When both are null the comparison holds and the task succeeds, so a human inside no
        // building matches an unset target.
        if (human.occupiedInsideBuilding == building) {
            return TaskStatus.Success;
        }
        return TaskStatus.Failure;
    }
}
