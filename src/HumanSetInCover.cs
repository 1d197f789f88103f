/*
 * Behavior tree action that copies a shared bool into the human's InCover property and succeeds on
 * its first update.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Set inCover and return success.")]
public class HumanSetInCover : BasicActionTask
{
    public SharedObject humanObject;
    public SharedBool inCover;

    private Human human;

    // Use this for initialization
    public override void OnStart()
    {
        // Cached at start and reused without a null check.
        human = (Human)humanObject.Value;
    }

    // Update is called once per frame
    public override TaskStatus TaskUpdate()
    {
        human.InCover = inCover.Value;

        return TaskStatus.Success;
    }
}
