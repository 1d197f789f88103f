/*
 * Reads the onlyConsumeAtFreetime setting of the human's HumanType and succeeds when it is set. It
 * depends on no per-human state beyond that type.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;

[TaskCategory ("HoW")]
[TaskDescription ("Returns Success if human can only consume at freetime.")]
public class HumanOnlyConsumeAtFreetime : BasicConditionalTask
{
    public SharedObject humanObject;

    private Human human;

    public override void OnStart ()
    {
        human = (Human)humanObject.Value;
    }

    public override TaskStatus TaskUpdate ()
    {
        return !human.HumanType.onlyConsumeAtFreetime ? TaskStatus.Failure : TaskStatus.Success;
    }
}
