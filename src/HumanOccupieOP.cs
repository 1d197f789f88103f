/*
 * Reads an OccupiePosition from the shared system object on each tick and lets the human occupy
 * it. A position that already holds an entity is refused with failure.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;

[TaskCategory ("HoW")]
[TaskDescription ("Occupie the entity.")]
public class HumanOccupieOP : BasicActionTask
{
    public SharedObject humanObject;
    public SharedSystemObject occupieObject;

    private Human human;

    public override void OnStart ()
    {
        human = (Human)humanObject.Value;
    }

    public override TaskStatus TaskUpdate ()
    {
        OccupiePosition op = (OccupiePosition)occupieObject.Value;
        if (op.OccupiedWithEntity) {
            return TaskStatus.Failure;
        }

        human.OccupieOccupiePosition (op);
        return TaskStatus.Success;
    }
}
