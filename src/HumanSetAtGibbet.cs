/*
 * Behavior tree action that writes a shared bool into the human's isAtGibbet flag and reports
 * success on its first update.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Set at gibbet of human")]
public class HumanSetAtGibbet : BasicActionTask
{
    public SharedObject humanObject;
    public SharedBool value;

    private Human human;

    // Use this for initialization
    public override void OnStart()
    {
        // Cached once per start; a value that is not a Human makes this cast throw.
        human = (Human)humanObject.Value;
    }

    // Update is called once per frame
    public override TaskStatus TaskUpdate()
    {
        human.isAtGibbet = value.Value;

        return TaskStatus.Success;
    }
}
