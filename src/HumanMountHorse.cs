/*
 * Passes the horse from the shared horse object to the human's MountHorse and succeeds on the same
 * tick, without checking whether mounting took effect.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;

[TaskCategory ("HoW")]
[TaskDescription ("Mount humans horse")]
public class HumanMountHorse : BasicActionTask
{
    public SharedObject humanObject;
    public SharedObject horseObject;

    private Human human;
    private Horse horse;

    public override void OnStart ()
    {
        human = (Human)humanObject.Value;
        horse = (Horse)horseObject.Value;
    }

    public override TaskStatus TaskUpdate ()
    {
        human.MountHorse (horse);
        return TaskStatus.Success;
    }
}
