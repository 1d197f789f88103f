/*
 * Calls MoveOut on the human from the shared object and reports success on the same tick, without
 * waiting on any outcome.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;

[TaskCategory ("HoW")]
[TaskDescription ("Throws the human out of his home.")]
public class HumanLeaveHome : BasicActionTask
{
    public SharedObject humanObject;

    private Human human;

    public override void OnStart ()
    {
        human = (Human)humanObject.Value;
    }

    public override TaskStatus TaskUpdate ()
    {
        human.MoveOut ();
        return TaskStatus.Success;
    }
}
