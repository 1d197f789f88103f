/*
 * Behavior tree action that marks a human as inside or outside a building's front door: when the
 * shared bool is true it records the building, otherwise it clears it, and it sets the matching
 * flag.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Set human inside front door")]
public class HumanSetInsideFrontDoor : BasicActionTask
{
    public SharedObject humanObject;
    public SharedObject buildingObject;
    public SharedBool insideFrontDoor;

    private Human human;
    private Building building;

    // Use this for initialization
    public override void OnStart()
    {
        human = (Human)humanObject.Value;
        building = (Building)buildingObject.Value;
    }

    // Update is called once per frame
    public override TaskStatus TaskUpdate()
    {
        // A destroyed building fails the task before any human field changes, even when the call
        // would only clear the flag.
        if (building.IsDestroyed)
        {
            return TaskStatus.Failure;
        }

        if (insideFrontDoor.Value)
        {
            human.insideFrontDoorBuilding = building;
        }
        else
        {
            human.insideFrontDoorBuilding = null;
        }

        human.isInsideFrontDoor = insideFrontDoor.Value;

        return TaskStatus.Success;
    }
}
