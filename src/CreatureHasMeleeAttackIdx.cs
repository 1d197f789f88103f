/*
 * Copies the creature's current melee position index into a shared int. It succeeds unless that
 * index is -1.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Return success if creature has melee attack idx other than -1.")]
public class CreatureHasMeleeAttackIdx : BasicConditionalTask
{
    public SharedObject creatureObject;
    public SharedInt meleeIndex;

    private Creature creature;

    public override void OnStart()
    {
        creature = (Creature)creatureObject.Value;
    }

    public override TaskStatus TaskUpdate()
    {
        // The index is written before the test, so a failing tick still leaves -1 in the shared
        // variable.
        meleeIndex.Value = creature.currentMeleePosition;
        if (creature.currentMeleePosition == -1)
            return TaskStatus.Failure;
        else
            return TaskStatus.Success;
    }
}
