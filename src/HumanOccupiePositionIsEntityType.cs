/*
 * Checks the entity type of whatever the human's occupy position belongs to against the type set
 * on the task.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;

[TaskCategory ("HoW")]
[TaskDescription ("Human occupied entity?")]
public class HumanOccupiePositionIsEntityType : BasicConditionalTask
{
    public SharedObject humanObject;
    public EntityType type;

    private Human human;

    public override void OnStart ()
    {
        human = (Human)humanObject.Value;
    }

    public override TaskStatus TaskUpdate ()
    {
        // A missing position, or a position without an entity, counts as no match, so the check
        // fails instead of reading through null.
        if (human.occupiePosition == null || human.occupiePosition.entity == null) {
            return TaskStatus.Failure;
        }
        if (human.occupiePosition.entity.entityType == type) {
            return TaskStatus.Success;
        }
        return TaskStatus.Failure;
    }
}
