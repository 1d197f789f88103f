/*
 * Calls ResetArrested on the human with the resetFrom flag and succeeds in the same update.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;

[TaskCategory("HoW")]
[TaskDescription("Reset attackHuman from human.")]
public class HumanResetArrestHuman : BasicActionTask
{
    public SharedObject humanObject;
    public SharedBool resetFrom;
    private Human human;

    public override void OnStart()
    {
        human = (Human)humanObject.Value;
    }

    public override TaskStatus TaskUpdate()
    {
        human.ResetArrested(resetFrom.Value);
        return TaskStatus.Success;
    }
}
