/*
 * Behavior tree action that copies a shared bool into the human's keepOnHorse field and succeeds
 * on its first update.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Set human keep on horse")]
public class HumanSetKeepOnHorse : BasicActionTask
{
    public SharedObject humanObject;
    public SharedBool value;

    private Human human;

    // Use this for initialization
    public override void OnStart()
    {
        // Cast once at start and reused by the update.
        human = (Human)humanObject.Value;
    }

    // Update is called once per frame
    public override TaskStatus TaskUpdate()
    {
        human.keepOnHorse = value.Value;

        return TaskStatus.Success;
    }
}
