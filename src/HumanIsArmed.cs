/*
 * Condition that reports the human's IsArmed flag directly, reading it afresh on every update.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Returns Success if human is armed.")]
public class HumanIsArmed : BasicConditionalTask
{
    public SharedObject humanObject;

    private Human human;

    public override void OnStart()
    {
        this.human = (Human)this.humanObject.Value;
    }

    public override TaskStatus TaskUpdate()
    {
        return human.IsArmed ? TaskStatus.Success : TaskStatus.Failure;
    }
}
