/*
 * Sets the empty flag of the job the human holds in its job building from the shared bool, and
 * always reports success.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;

[TaskCategory ("HoW")]
[TaskDescription ("Mark job area empty.")]
public class HumanJobAreaSetEmpty : BasicActionTask
{
    public SharedObject humanObject;
    public SharedBool empty;

    private Human human;

    public override void OnStart ()
    {
        human = (Human)humanObject.Value;
    }

    public override TaskStatus TaskUpdate ()
    {
        // With no job building there is nothing to mark, but success is still returned so the tree
        // moves on.
        if (human.jobBuilding == null) {
            return TaskStatus.Success;
        }

        HumanJob job = human.jobBuilding.GetJobByHuman (human);
        if (job != null) {
            job.empty = empty.Value;
        }
        return TaskStatus.Success;
    }
}
