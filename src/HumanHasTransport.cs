/*
 * Condition that succeeds when the human has a current transport and publishes it to
 * transportObject. When a target entity is supplied, the transport must also be bound for that
 * entity.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Returns Success if human has a current transport.")]
public class HumanHasTransport : BasicConditionalTask
{
    public SharedObject humanObject;
    public SharedSystemObject transportObject;
    public SharedObject isForToEntityObject;

    private Human human;
    private GameEntity entity;

    public override void OnStart()
    {
        this.human = (Human) this.humanObject.Value;
    }

    public override TaskStatus TaskUpdate()
    {
        if (human.HasTransport)
        {
            // The test is a null check on the field, not IsNone, so the transport is written
            // whenever the field exists.
            if (transportObject != null)
            {
                transportObject.Value = human.currentTransport;
            }

            // A None or null target entity skips the destination match, so any current transport
            // succeeds.
            if (!isForToEntityObject.IsNone && isForToEntityObject.Value != null)
            {
                entity = (GameEntity)isForToEntityObject.Value;

                // The transport's ToEntityId must equal the target's EntityId; any other
                // destination fails.
                if (entity.EntityId == human.currentTransport.ToEntityId)
                {
                    return TaskStatus.Success;
                } else
                {
                    return TaskStatus.Failure;
                }
            }

            return TaskStatus.Success;
        }

        return TaskStatus.Failure;
    }
}
