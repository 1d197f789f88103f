/*
 * Succeeds when the building's HumanCanEnter accepts the shared human, and fails otherwise. Both
 * objects are cast once when the task starts, so later changes to the shared variables are seen
 * only after a restart.
 */
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

[TaskCategory("HoW")]
[TaskDescription("Returns Success if human can enter the building.")]
public class HumanCanEnterBuilding : BasicConditionalTask {

    public BehaviorDesigner.Runtime.SharedObject humanObject;
    public BehaviorDesigner.Runtime.SharedObject buildingObject;

    private Human human;
    private Building building;

    public override void OnStart()
	{
        human = (Human)humanObject.Value;
        building = (Building)buildingObject.Value;
    }

    override public TaskStatus TaskUpdate()
	{
        return building.HumanCanEnter(human)
            ? TaskStatus.Success
            : TaskStatus.Failure;
    }
}
