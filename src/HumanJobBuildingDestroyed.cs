/*
 * Succeeds while the human's jobBuildingDestroyed flag is set and fails otherwise. The human is
 * cast from the shared object once in OnStart.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;

[TaskCategory ("HoW")]
[TaskDescription ("Last job building got destroyed.")]
public class HumanJobBuildingDestroyed : BasicConditionalTask
{
    public SharedObject humanObject;

    private Human human;

    public override void OnStart ()
    {
        human = (Human)humanObject.Value;
    }

    public override TaskStatus TaskUpdate ()
    {
        if (human.jobBuildingDestroyed) {
            return TaskStatus.Success;
        }
        return TaskStatus.Failure;
    }
}
