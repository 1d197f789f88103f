/*
 * Moves the human by a shared velocity for a set duration. elapsedTime restarts at zero in
 * OnStart, so each run measures its own time.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;

[TaskCategory ("HoW")]
[TaskDescription ("Move the human over time")]
public class HumanMoveOverTime : BasicActionTask
{
    public SharedObject humanObject;
    public SharedVector3 direction;
    public SharedFloat time;

    private Human human;
    private float elapsedTime;

    public override void OnStart ()
    {
        human = (Human)humanObject.Value;
        elapsedTime = 0;
    }

    public override TaskStatus TaskUpdate ()
    {
        // Movement comes before the time check, so the human also moves on the tick that reports
        // success.
        human.CachedTransform.Translate (direction.Value * Time.deltaTime);

        if (elapsedTime >= time.Value) {
            return TaskStatus.Success;
        }
        elapsedTime += Time.deltaTime;
        return TaskStatus.Running;
    }
}
