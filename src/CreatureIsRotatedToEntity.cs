/*
 * Checks whether the creature already faces the target entity in the horizontal plane, within a
 * small angle tolerance plus an optional offset. The target's transform is cached at start, and a
 * null target makes every tick fail.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using TooltipAttribute = BehaviorDesigner.Runtime.Tasks.TooltipAttribute;

[TaskCategory("HoW")]
[TaskDescription("Returns success if rotated to entity.")]
public class CreatureIsRotatedToEntity : BasicConditionalTask
{
    public SharedObject creatureObject;
    public SharedObject targetEntity;

    [Tooltip("Add these to the end rotation")]
    public SharedVector3 rotationOffset;
    [Tooltip("Add these to the angle if")]
    public SharedFloat angleOffset;
    
    Creature creature;
    Transform target;

    public override void OnStart()
    {
        creature = (Creature)creatureObject.Value;

        if (targetEntity.Value != null)
            target = ((GameEntity)targetEntity.Value).CachedTransform;
        else
            target = null;
    }

    public override TaskStatus TaskUpdate()
    {
        if (target == null)
            return TaskStatus.Failure;

        Vector3 direction = Vector3.zero;
        Quaternion rotation = Quaternion.identity;

        Vector3 targetPosition = target.position;
        // Both positions get the same height, so the look direction is horizontal and height
        // differences are ignored.
        targetPosition.y = 10;
        Vector3 creaturePosition = creature.CachedTransform.position;
        creaturePosition.y = 10;
        direction = targetPosition - creaturePosition;
        rotation = Quaternion.LookRotation(direction);

        // An optional Euler offset turns the wanted facing before comparing, in the look
        // rotation's local frame.
        rotation *= Quaternion.Euler(rotationOffset.Value);

        float angle = Quaternion.Angle(creature.CachedTransform.rotation, rotation);

        // With angleOffset 0 the tolerance is 0.3 degrees, and an offset of 5 widens it to 5.3.
        if (angle <= 0.3f + angleOffset.Value)
            return TaskStatus.Success;

        return TaskStatus.Failure;
    }
}
