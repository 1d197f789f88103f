/*
 * Checks whether the creature faces a shared world position. It compares the creature's current
 * rotation with the look rotation toward that point, optionally turned by an Euler offset.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using TooltipAttribute = BehaviorDesigner.Runtime.Tasks.TooltipAttribute;

[TaskCategory("HoW")]
[TaskDescription("Returns success if rotated to position.")]
public class CreatureIsRotatedToPosition : BasicConditionalTask
{
    public SharedObject creatureObject;
    public SharedVector3 targetPosition;

    [Tooltip("Add these to the end rotation")]
    public SharedVector3 rotationOffset;
    [Tooltip("Add these to the angle if")]
    public SharedFloat angleOffset;

    Creature creature;
    Transform target;

    public override void OnStart()
    {
        creature = (Creature)creatureObject.Value;
    }

    public override TaskStatus TaskUpdate()
    {

        Vector3 direction = Vector3.zero;
        Quaternion rotation = Quaternion.identity;

        // Heights are flattened, as the rotate tasks turn creatures about the vertical axis only.
        direction = targetPosition.Value - creature.CachedTransform.position;
        direction.y = 0f;
        rotation = Quaternion.LookRotation(direction);

        // The offset is multiplied on the right, so it applies in the look rotation's local frame.
        rotation *= Quaternion.Euler(rotationOffset.Value);

        float angle = Quaternion.Angle(creature.CachedTransform.rotation, rotation);

        // Quaternion.Angle is in degrees. The base tolerance is 0.3 and angleOffset adds to it, so
        // 1.7 gives 2 degrees.
        if (angle <= 0.3f + angleOffset.Value)
            return TaskStatus.Success;

        return TaskStatus.Failure;
    }
}
