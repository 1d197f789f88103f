/*
 * Copies the shared bool into the onPoint flag of the human's current occupy position.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;

[TaskCategory ("HoW")]
[TaskDescription ("Set humans occupieposition onPoint")]
public class HumanOccupiePositionSetOnPoint : BasicActionTask
{
    public SharedObject humanObject;
    public SharedBool value;

    private Human human;

    public override void OnStart ()
    {
        human = (Human)humanObject.Value;
    }

    public override TaskStatus TaskUpdate ()
    {
        // The flag is written only when the position, its transform and its entity are all
        // present. Otherwise nothing changes and the task fails.
        if (human.occupiePosition != null && human.occupiePosition.PositionTransform != null && human.occupiePosition.entity != null) {
            human.occupiePosition.onPoint = value.Value;
            return TaskStatus.Success;
        }
        return TaskStatus.Failure;
    }
}
