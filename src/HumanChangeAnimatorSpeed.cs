/*
 * Sets the human's Animator speed multiplier from a shared float and succeeds. For example, 1
 * plays at normal speed, 0.5 at half speed, and 0 pauses the animation.
 */
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

[TaskCategory("HoW")]
[TaskDescription("Change the animator speed of the human and return success.")]
public class HumanChangeAnimatorSpeed : BasicActionTask {

    public BehaviorDesigner.Runtime.SharedObject humanObject;
    public BehaviorDesigner.Runtime.SharedFloat speed;

    private Human human;

    public override void OnStart()
	{
        human = (Human)humanObject.Value;
    }

    override public TaskStatus TaskUpdate()
	{
        human.CachedAnimator.speed = speed.Value;

        return TaskStatus.Success;
    }
}
