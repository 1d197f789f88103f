/*
 * Turns Human.CanGoToDoctor into a conditional result: true succeeds and false fails. The human is
 * cached in OnStart before each run.
 */
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

[TaskCategory("HoW")]
[TaskDescription("Returns Success if human can go to doctor.")]
public class HumanCanGoToDoctor : BasicConditionalTask {

    public BehaviorDesigner.Runtime.SharedObject humanObject;

    private Human human;

    public override void OnStart()
	{
        human = (Human)humanObject.Value;
    }

    override public TaskStatus TaskUpdate()
	{
        return human.CanGoToDoctor()
            ? TaskStatus.Success
            : TaskStatus.Failure;
    }
}
