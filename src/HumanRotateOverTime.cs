/*
 * Turns the human each tick by direction times rotationSpeed degrees per second. A copy of
 * endRotation is counted down by the same amount to decide when to stop.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;

[TaskCategory("HoW")]
[TaskDescription("Rotate to rotation")]
public class HumanRotateOverTime : BasicActionTask
{
    public SharedObject humanObject;
    public SharedVector3 direction;
    public SharedFloat rotationSpeed;
    public SharedVector3 endRotation;
    private Human human;
    private Vector3 endRot;

    public override void OnStart()
    {
        human = (Human)humanObject.Value;
        endRot = endRotation.Value;
        ((AdvancedBehaviorTree)Owner).SetPriority(TickPriority.High);
    }

    public override TaskStatus TaskUpdate()
    {
        human.CachedTransform.Rotate(direction.Value * rotationSpeed.Value * Time.deltaTime);
        endRot -= direction.Value * rotationSpeed.Value * Time.deltaTime;
        // For a positive y, the task ends once the remaining y reaches 0. For example,
        // endRotation.y 90 with direction.y 1 and speed 90 ends after about one second.
        if (direction.Value.y > 0 && endRot.y <= 0)
        {
            return TaskStatus.Success;
        }else if(direction.Value.y < 0)
        {
            // For a negative y, endRot.y grows each tick. With endRotation.y 90 it ends when
            // endRot.y reaches 180, which is 90 degrees turned. A y of zero never ends here.
            if((endRot.y - endRotation.Value.y) >= endRotation.Value.y)
            {
                return TaskStatus.Success;
            }
        }
        return TaskStatus.Running;
    }
}
