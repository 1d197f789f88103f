/*
 * Condition that succeeds when the human carries a resource that
 * GameManager.ResourceIsTransportwalk accepts for its entity type and amount.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Returns Success if human carries transportwalk resource.")]
public class HumanIsCarryingTransportwalk : BasicConditionalTask
{
    public SharedObject humanObject;

    private Human human;

    public override void OnStart()
    {
        this.human = (Human)this.humanObject.Value;
    }

    public override TaskStatus TaskUpdate()
    {
        // Without a carried resource, the task fails before carryResource is read.
        if (!human.HasCarryResource)
        {
            return TaskStatus.Failure;
        }

        // The amount is cast to int before the check.
        if (GameManager.ResourceIsTransportwalk(human.carryResource.ResourceType.entityType, (int)human.carryResource.Amount))
        {
            return TaskStatus.Success;
        } else
        {
            return TaskStatus.Failure;
        }
    }
}
