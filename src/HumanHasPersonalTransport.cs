/*
 * Condition that succeeds only when the human has a current transport flagged for personal
 * consumption.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Returns Success if human has a personal transport.")]
public class HumanHasPersonalTransport : BasicConditionalTask
{
    public SharedObject humanObject;

    private Human human;

    public override void OnStart()
    {
        this.human = (Human) this.humanObject.Value;
    }

    public override TaskStatus TaskUpdate()
    {
        // The && short-circuit means currentTransport is read only after HasTransport is true.
        return human.HasTransport && human.currentTransport.personalConsume ? TaskStatus.Success : TaskStatus.Failure;   
    }
}
