/*
 * Succeeds only when the human's bandit event timer is exactly zero. Any other value, including a
 * negative one, fails.
 */
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

[TaskCategory("HoW")]
[TaskDescription("Returns Success if human bandit timer is zero.")]
public class HumanBanditTimerIsZero : BasicConditionalTask {

    public BehaviorDesigner.Runtime.SharedObject humanObject;

    private Human human;

    public override void OnStart()
	{
        human = (Human)humanObject.Value;
    }

    override public TaskStatus TaskUpdate()
	{
        return human.banditEventTimer != 0
            ? TaskStatus.Failure
            : TaskStatus.Success;
    }
}
