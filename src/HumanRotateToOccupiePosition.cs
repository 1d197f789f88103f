/*
 * Turns the human in place toward the rotation of an occupied position's transform. While turning
 * it sets the walk bool and an optional rotate-animation bool. OnStart caches the animator and the
 * position and raises the tree's tick priority. Each TaskUpdate either finishes, setting status
 * Idle and clearing the bools, or steps the rotation and marks the human Moving.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;

[TaskCategory("HoW")]
[TaskDescription("Rotate to occupie position.")]
public class HumanRotateToOccupiePosition : BasicActionTask
{
    public SharedObject humanObject;
    public SharedSystemObject occupiePositionObject;
    public SharedString rotateAnimation;
    private Human human;
    private Animator humanAnimator;
    private OccupiePosition position;
    private Quaternion lastQuaternion;

    public override void OnStart()
    {
        human = (Human)humanObject.Value;
        humanAnimator = human.CachedAnimator;
        position = (OccupiePosition)occupiePositionObject.Value;
        ((AdvancedBehaviorTree)Owner).SetPriority(TickPriority.High);
        lastQuaternion = new Quaternion(0f, 0f, 0f, 0f);
    }

    public override TaskStatus TaskUpdate()
    {
        float angle = Quaternion.Angle(human.CachedTransform.rotation, position.PositionTransform.rotation);
        // Ends within 0.06 degrees of the target, or when the rotation did not change since the
        // last update. lastQuaternion starts as a zero quaternion, which matches no rotation, so
        // the first update never ends on that check.
        if (lastQuaternion == human.CachedTransform.rotation || angle <= 0.06f)
        {
            human.status = HumanStatus.Idle;
            humanAnimator.SetBool("walk", false);
            // An empty rotateAnimation name skips that bool, and only "walk" is cleared.
            if (rotateAnimation.Value.Length != 0)
            {
                humanAnimator.SetBool(rotateAnimation.Value, false);
            }
            return TaskStatus.Success;
        }else
        {
            if(rotateAnimation != null && rotateAnimation.Value.Length != 0)
                humanAnimator.SetBool(rotateAnimation.Value, true);
            humanAnimator.SetBool("walk", true);
            human.status = HumanStatus.Moving;
            // The rotation is stored before the step, so the next update can tell whether this
            // step moved the human at all.
            lastQuaternion = human.CachedTransform.rotation;
            // The step is capped at 200 degrees per second. At 0.02 s per frame that is 4 degrees
            // per tick, so a 90-degree gap takes 23 ticks.
            human.CachedTransform.rotation = Quaternion.RotateTowards(human.CachedTransform.rotation, position.PositionTransform.rotation, 200f * Time.deltaTime);
        }
        return TaskStatus.Running;
    }

    public override void OnReset()
    {
        // The cached human is dropped on reset, and OnStart sets it again before the next run.
        human = null;
    }
}
