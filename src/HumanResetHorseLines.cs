/*
 * Resets the lines of the human's horse if the human has one. With no horse nothing happens, and
 * the task succeeds either way.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;

[TaskCategory("HoW/Human")]
[TaskDescription("Reset lines from human horse and return success.")]
public class HumanResetHorseLines : BasicActionTask
{
    public SharedObject humanObject;
    private Human human;

    public override void OnStart()
    {
        human = (Human)humanObject.Value;
    }

    public override TaskStatus TaskUpdate()
    {
        if(human.horse != null)
        {
            human.horse.ResetLines();
        }
        return TaskStatus.Success;
    }
}
