/*
 * Condition that compares the human's status with a chosen HumanStatus. It combines this with a
 * check on how long that status has been held, comparing statusTime against minStatusTime.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Returns Success if human has the status.")]
public class HumanHasStatus : BasicConditionalTask
{
    public SharedObject humanObject;
    public HumanStatus status;
    public SharedBool negate;
    public SharedBool negateStatusTime;
    public SharedFloat minStatusTime;

    private Human human;

    public override void OnStart()
    {
        this.human = (Human)this.humanObject.Value;
    }

    public override TaskStatus TaskUpdate()
    {
        bool minStatusTimeReached = human.statusTime >= minStatusTime.Value;

        // With negateStatusTime set, the time test flips to strictly below the minimum. With a
        // minimum of 5, a statusTime of 3 then passes while 5 fails.
        if (negateStatusTime != null && !negateStatusTime.IsNone && negateStatusTime.Value)
        {
            minStatusTimeReached = human.statusTime < minStatusTime.Value;
        }

        // negate inverts only the status match. The time test must still hold for Success in both
        // branches.
        if (negate.Value)
        {
            return (human.status == status || !minStatusTimeReached) ? TaskStatus.Failure : TaskStatus.Success;
        } else
        {
            return (human.status != status || !minStatusTimeReached) ? TaskStatus.Failure : TaskStatus.Success;
        }
    }
}
