/*
 * Compares the type of the human's occupy position with the OccupiedType set on the task.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;

[TaskCategory ("HoW")]
[TaskDescription ("Human occupied position is occupied type?")]
public class HumanOccupiedPositionIsType : BasicConditionalTask
{
    public SharedObject humanObject;
    public OccupiedType type;

    private Human human;

    public override void OnStart ()
    {
        human = (Human)humanObject.Value;
    }

    public override TaskStatus TaskUpdate ()
    {
        // A position without an entity fails even if its type would match, so only positions tied
        // to an entity are considered.
        if (human.occupiePosition == null || human.occupiePosition.entity == null) {
            return TaskStatus.Failure;
        }
        if (human.occupiePosition.type == type) {
            return TaskStatus.Success;
        }
        return TaskStatus.Failure;
    }
}
