/*
 * Counts waiting periods before an attack. Each elapsed waitTime adds one to the shared
 * amountsGone and fails, and success comes once that count reaches amountsOfWaiting.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;

[TaskCategory ("HoW")]
[TaskDescription ("Returns Success if human job is equals.")]
public class HumanNextAttackReady : BasicConditionalTask
{
    public SharedObject humanObject;
    public SharedInt amountsOfWaiting;
    public SharedFloat waitTime;
    public SharedInt amountsGone;

    private Human human;
    private float startTime;

    public override void OnStart ()
    {
        human = (Human)humanObject.Value;
        startTime = Time.time;
    }

    public override TaskStatus TaskUpdate ()
    {
        // For example, with amountsOfWaiting 2 and waitTime 1, the task fails after about one
        // second, fails again after another, then succeeds and resets the counter to zero.
        if (amountsOfWaiting.Value <= amountsGone.Value) {
            amountsGone.Value = 0;
            return TaskStatus.Success;
        }
        // Within the current wait window the task keeps running. startTime is reset after each
        // completed window.
        if (startTime + waitTime.Value >= Time.time) {
            return TaskStatus.Running;
        }

        startTime = Time.time;
        amountsGone.Value += 1;

        return TaskStatus.Failure;
    }

    public override void OnReset ()
    {
        amountsGone.Value = 0;
    }
}
