/*
 * Condition that succeeds when the entity at the human's occupie position has the chosen
 * EntityType, and can return that entity.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Human occupied position entity?")]
public class HumanHasOccupiePositionEntity : BasicConditionalTask
{
    public SharedObject humanObject;
    public EntityType type;

    public SharedObject occupiedEntity;

    private Human human;

    public override void OnStart()
    {
        this.human = (Human)this.humanObject.Value;

        // Clearing the output at start means a failing run leaves null rather than an entity from
        // an earlier run.
        if (!occupiedEntity.IsNone)
        {
            occupiedEntity.Value = null;
        }
    }

    public override TaskStatus TaskUpdate()
    {
        if (human.occupiePosition == null)
        {
            return TaskStatus.Failure;
        } else
        {
            if (human.occupiePosition.entity == null)
            {
                return TaskStatus.Failure;
            } else
            {
                // A position whose entity has another type falls through to the final Failure.
                if (human.occupiePosition.entity.entityType == type)
                {
                    if (!occupiedEntity.IsNone)
                    {
                        occupiedEntity.Value = human.occupiePosition.entity;
                    }
                    return TaskStatus.Success;
                }
            }
        }

        return TaskStatus.Failure;
    }
}
