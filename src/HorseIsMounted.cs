/*
 * Conditional that succeeds only when the horse has an owner and that owner's isOnHorse is true.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;

[TaskCategory("HoW/Animal")]
[TaskDescription("Returns Success if horse is mounted by its owner.")]
public class HorseIsMounted: BasicConditionalTask
{
    public SharedObject horseObject;

    private Horse horse;

    public override void OnStart()
    {
        horse = (Horse)horseObject.Value;
    }

    public override TaskStatus TaskUpdate()
    {
        // A null owner fails before isOnHorse is read.
        return horse.owner != null && horse.owner.isOnHorse ? TaskStatus.Success : TaskStatus.Failure;
    }

}
