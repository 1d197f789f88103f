/*
 * Action that makes the human's horse stop moving through StopMoving and succeeds. When the human
 * has no horse, it fails without side effects.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Stop moving of humans horse.")]
public class HumanHorseStop : BasicActionTask
{
    public SharedObject humanObject;

    private Human human;

    public override void OnStart()
    {
        this.human = (Human)this.humanObject.Value;
    }

    public override TaskStatus TaskUpdate()
    {
        if (this.human.horse == null) 
        {
            return TaskStatus.Failure;
        }

        this.human.horse.StopMoving();

        return TaskStatus.Success;
    }
}
