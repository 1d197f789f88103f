/*
 * Action that passes the shared occupie position to the human's OccupieHorsePosition and succeeds
 * at once. The value is cast without a type check, so a value of another type throws.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Set the horse OccupiePosition and return success.")]
public class HumanHorseOccupiePosition : BasicActionTask
{
    public SharedSystemObject occupiePosition;
    public SharedObject humanObject;

    private Human human;

    public override void OnStart()
    {
        this.human = (Human)this.humanObject.Value;
    }

    public override TaskStatus TaskUpdate()
    {
        human.OccupieHorsePosition((OccupiePosition)occupiePosition.Value);

        return TaskStatus.Success;
    }
}
