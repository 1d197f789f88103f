/*
 * Has the human take an inside position in the building from the shared object through
 * OccupieInsideBuilding. It succeeds at once because that call returns nothing to check.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;

[TaskCategory ("HoW")]
[TaskDescription ("Occupie an inside position of the building.")]
public class HumanOccupieInsideBuilding : BasicActionTask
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
        human.OccupieInsideBuilding (building);
        return TaskStatus.Success;
    }
}
