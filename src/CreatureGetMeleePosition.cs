/*
 * Computes a melee slot position around the creature and stores it in a shared Vector3, succeeding
 * on every tick.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Creature get attack range")]
public class CreatureGetMeleePosition : BasicActionTask
{
    public SharedObject creatureObject;
    public SharedInt meleeIndex;

    public SharedVector3 resultPosition;

    private Creature creature;

    public override void OnStart()
    {
        creature = (Creature)creatureObject.Value;
    }

    public override TaskStatus TaskUpdate()
    {
        // Centres the circle on the creature's own position, picks the point by the shared index
        // and passes 1 as the last argument.
        resultPosition.Value = creature.GetPositionAroundCircle(creature.CachedTransform.position, meleeIndex.Value, 1f);

        return TaskStatus.Success;
    }
}
