/*
 * Calls ResetFollowingAnimal on the human cached in OnStart and returns success in the same
 * update.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;

[TaskCategory("HoW/Human")]
[TaskDescription("Reset following animal from human and return success.")]
public class HumanResetFollowingAnimal : BasicActionTask
{
    public SharedObject humanObject;
    private Human human;

    public override void OnStart()
    {
        human = (Human)humanObject.Value;
    }

    public override TaskStatus TaskUpdate()
    {
        human.ResetFollowingAnimal();
        return TaskStatus.Success;
    }
}
