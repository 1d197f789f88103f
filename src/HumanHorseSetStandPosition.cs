/*
 * Action that sets the horse's stand position from the shared occupie position. It fails when
 * there is no human or the human has no horse.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Set stand position of horse")]
public class HumanHorseSetStandPosition : BasicActionTask
{
    public SharedObject humanObject;
    public SharedSystemObject occupiePosition;

    private Human human;

    public override void OnStart()
    {
        this.human = (Human)this.humanObject.Value;
    }

    public override TaskStatus TaskUpdate()
    {
        if (human == null)
        {
            return TaskStatus.Failure;
        }

        if (human.horse == null)
        {
            return TaskStatus.Failure;
        }

        // HumanHorseIsInside reads isInside from this stand position.
        human.horse.standPosition = (OccupiePosition)occupiePosition.Value;

        return TaskStatus.Success;
    }
}
