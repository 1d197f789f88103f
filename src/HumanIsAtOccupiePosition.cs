/*
 * Condition that succeeds when the human has reached its occupie position: the position must have
 * a transform and onPoint set, optionally only for one OccupiedType. On Success it copies the
 * position and its entity to any outputs not set to None.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Returns Success if human is at build up position.")]
public class HumanIsAtOccupiePosition : BasicConditionalTask
{
    public OccupiedType occupiedType;
    public SharedBool ignoreType;
    public SharedObject humanObject;

    public SharedSystemObject foundOccupiePosition;
    public SharedObject foundOccupieEntity;
    
    private Human human;

    public override void OnStart()
    {
        this.human = (Human) this.humanObject.Value;
    }

    public override TaskStatus TaskUpdate()
    {
        // Unlike HumanHasOccupiePosition, no entity is required here, so foundOccupieEntity may
        // receive null.
        if (human.occupiePosition != null && human.occupiePosition.PositionTransform != null)
        {
            // With ignoreType set, any type passes; otherwise the type must equal occupiedType.
            if ((ignoreType.Value) || (!ignoreType.Value && human.occupiePosition.type == occupiedType))
            {
                if (human.occupiePosition.onPoint)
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
        }
            
        return TaskStatus.Failure;
    }
}
