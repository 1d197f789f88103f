/*
 * Behavior tree action that sets the human's inPrison field from a shared bool and always
 * succeeds.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Set inPrison and return success.")]
public class HumanSetInPrison : BasicActionTask
{
    public SharedObject humanObject;
    public SharedBool inPrison;

    private Human human;

    // Use this for initialization
    public override void OnStart()
    {
        // The human is resolved once in OnStart and reused by the update.
        human = (Human)humanObject.Value;
    }

    // Update is called once per frame
    public override TaskStatus TaskUpdate()
    {
        human.inPrison = inPrison.Value;

        return TaskStatus.Success;
    }
}
