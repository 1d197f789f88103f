/*
 * Conditional task that accepts a plant point only if the human's waypoint check passes and no
 * collider on a fixed layer mask lies within 0.5 units of it.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Returns Success if waypoint is valid.")]
public class ForesterValidPlantPoint : BasicConditionalTask
{

    public SharedObject humanObject;
    public SharedVector3 position;

    private Human human;

    public override void OnStart()
    {
        human = (Human)humanObject.Value;
    }

    public override TaskStatus TaskUpdate()
    {
        if (!human.WaypointValid(position.Value, false))
        {
            return TaskStatus.Failure;
        }

        // This overlap test runs only for points that already passed the waypoint check, and any
        // overlap rejects the point.
        if (Physics.CheckSphere(position.Value, 0.5f, 8192))
        {
            return TaskStatus.Failure;
        }
        return TaskStatus.Success;
    }
}
