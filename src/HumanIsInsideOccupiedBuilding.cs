/*
 * Condition that succeeds when the building the human is inside is the same object as the building
 * in buildingObject. Both are read once at start.
 */
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

[TaskCategory("HoW"), TaskDescription("Is inside building equals occupied inside building?")]
public class HumanIsInsideOccupiedBuilding : BasicConditionalTask
{
    public BehaviorDesigner.Runtime.SharedObject humanObject;
    public BehaviorDesigner.Runtime.SharedObject buildingObject;

    private Human human;
    private Building building;

    public override void OnStart()
    {
        human = (Human)humanObject.Value;
        building = (Building)buildingObject.Value;
    }

    public override TaskStatus TaskUpdate()
    {
        // A plain reference comparison. If both sides are null, the test also returns Success.
        if (human.insideBuilding == building)
        {
            return TaskStatus.Success;
        }
        return TaskStatus.Failure;
    }
}
