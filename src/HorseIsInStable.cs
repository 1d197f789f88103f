/*
 * Conditional that succeeds when the horse's stand position belongs to a stable entity, publishing
 * that entity to the shared result for later tasks.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;

[TaskCategory("HoW/Animal")]
[TaskDescription("Returns Success if horse is in stable.")]
public class HorseIsInStable : BasicConditionalTask
{
    public SharedObject horseObject;

    public SharedObject resultStablebject; 

    private Horse horse;

    public override void OnStart()
    {
        horse = (Horse)horseObject.Value;
    }

    public override TaskStatus TaskUpdate()
    {
        // Short-circuit: the stand position is read only when HasStandPosition is true.
        if (horse.HasStandPosition && horse.standPosition.entity.entityType == EntityType.Stable)
        {
            // On failure the shared result keeps its previous value.
            resultStablebject.Value = horse.standPosition.entity;
            return TaskStatus.Success;
        }

        return TaskStatus.Failure;
    }

}
