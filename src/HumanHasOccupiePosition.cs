/*
 * Behavior tree condition that succeeds when the human holds an occupie position with a live
 * transform and an entity, optionally of one OccupiedType. OnStart caches the Human from the
 * shared object, and each TaskUpdate re-reads its occupie position. On Success it copies the
 * position and its entity into whichever output variables are not set to None.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Human has occupie position?")]
public class HumanHasOccupiePosition : BasicConditionalTask
{
    public SharedObject humanObject;
    public OccupiedType occupiedType;
    public SharedBool useType;

    public SharedSystemObject foundOccupiePosition;
    public SharedObject foundOccupieEntity;

    private Human human;

    public override void OnStart()
    {
        this.human = (Human) this.humanObject.Value;
    }

    public override TaskStatus TaskUpdate()
    {
        // All three references must be non-null. Unlike HumanIsAtOccupiePosition, it does not
        // matter whether the human is on the point.
        if (human.occupiePosition != null && human.occupiePosition.PositionTransform != null && human.occupiePosition.entity != null)
        {
            // With useType off, any type passes.
            if (!useType.Value || (useType.Value && human.occupiePosition.type == occupiedType))
            {
                if (!foundOccupiePosition.IsNone)
                {
                    foundOccupiePosition.Value = human.occupiePosition;
                }

                if (!foundOccupieEntity.IsNone)
                {
                    foundOccupieEntity.Value = human.occupiePosition.entity;
                }

                return TaskStatus.Success;
            }
        }
            
        return TaskStatus.Failure;
    }
}
