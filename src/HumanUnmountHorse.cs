/*
 * Action that dismounts the human from its horse and always succeeds.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;

[TaskCategory("HoW")]
[TaskDescription("Unmount humans horse")]
public class HumanUnmountHorse : BasicActionTask
{
    public SharedObject humanObject;

    private Human human;

    public override void OnStart()
    {
        // TaskUpdate uses this cached reference and does not read humanObject again.
        human = (Human)humanObject.Value;
    }

    public override TaskStatus TaskUpdate()
    {
        human.UnmountHorse();
        return TaskStatus.Success;
    }
}
