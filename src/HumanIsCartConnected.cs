/*
 * Condition that succeeds when the human has a connected cart. If cartObject holds a cart, it must
 * be that same cart.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Return success if cart is connected")]
public class HumanIsCartConnected : BasicConditionalTask
{
    public SharedObject humanObject;
    public SharedObject cartObject;

    private Human human;

    public override void OnStart()
    {
        this.human = (Human) this.humanObject.Value;
    }

    public override TaskStatus TaskUpdate()
    {
        if (human.connectedCart == null)
        {
            return TaskStatus.Failure;
        }

        // A null cartObject means any connected cart counts.
        if (human.connectedCart != null && cartObject.Value == null)
        {
            return TaskStatus.Success;
        }

        // Any other cart falls through to Failure, and a value that is not a Cart makes the cast
        // throw.
        if (human.connectedCart == (Cart)cartObject.Value)
        {
            return TaskStatus.Success;
        }

        return TaskStatus.Failure;
    }
}
