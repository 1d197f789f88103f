/*
 * Line-of-sight condition that asks the creature whether the target entity is in sight. It uses
 * the cover layer mask and height offset set in the inspector.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Returns success if target entity is in sight")]
public class CreatureIsEntityInSight : BasicConditionalTask
{
    public SharedObject creatureObject;
    public SharedObject targetEntityObject;

    public LayerMask availableLayerCovers;
    public float yOffset;

    Creature creature;
    GameEntity entity;
    RaycastHit hit;

    public override void OnStart()
    {
        creature = (Creature)creatureObject.Value;
        entity = (GameEntity)targetEntityObject.Value;
    }

    public override TaskStatus TaskUpdate()
    {
        // The last argument is 0.5 for an Animal target and yOffset for any other entity. The
        // other arguments pass through unchanged.
        if (creature.InSight(entity, availableLayerCovers, yOffset, (entity is Animal) ? 0.5f : yOffset))
            return TaskStatus.Success;

        return TaskStatus.Failure;
    }
}
