/*
 * Action that clears the human's horse through UnsetHorse, unlike HumanUnmountHorse, which calls
 * UnmountHorse, and always succeeds.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;

[TaskCategory("HoW")]
[TaskDescription("Unset humans horse")]
public class HumanUnsetHorse : BasicActionTask
{
    public SharedObject humanObject;

    private Human human;

    public override void OnStart()
    {
        human = (Human)humanObject.Value;
    }

    public override TaskStatus TaskUpdate()
    {
        human.UnsetHorse();
        return TaskStatus.Success;
    }
}
