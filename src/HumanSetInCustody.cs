/*
 * Behavior tree action that writes a shared bool to the human's inCustody field and returns
 * success immediately.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Set inCustody and return success.")]
public class HumanSetInCustody : BasicActionTask
{
    public SharedObject humanObject;
    public SharedBool inCustody;

    private Human human;

    // Use this for initialization
    public override void OnStart()
    {
        human = (Human)humanObject.Value;
    }

    // Update is called once per frame
    public override TaskStatus TaskUpdate()
    {
        // Overwritten unconditionally, so false clears a previous custody state.
        human.inCustody = inCustody.Value;

        return TaskStatus.Success;
    }
}
