/*
 * Behavior tree action that assigns a shared float to the human's Health and succeeds on its first
 * update.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Set human health and return success.")]
public class HumanSetHealth : BasicActionTask
{
    public SharedObject humanObject;
    public SharedFloat value;

    private Human human;

    // Use this for initialization
    public override void OnStart()
    {
        human = (Human)humanObject.Value;
    }

    // Update is called once per frame
    public override TaskStatus TaskUpdate()
    {
        // The value is assigned directly, with no clamping in this task.
        human.Health = value.Value;

        return TaskStatus.Success;
    }
}
