/*
 * Succeeds only when the creature's attack target is the same object as the entity in the shared
 * target variable. Having no target, or a different one, fails.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Return success if creature has attack target set.")]
public class CreatureHasExplicitAttackTarget : BasicConditionalTask
{
    public SharedObject creatureObject;
    public SharedObject targetCreature;
    
    private Creature creature;

    public override void OnStart()
    {
        creature = (Creature)creatureObject.Value;
    }

    public override TaskStatus TaskUpdate()
    {
        if (creature.attackTarget == null) return TaskStatus.Failure;
        // The check compares references after the cast, so a null shared value cannot match here.
        if (creature.attackTarget == (GameEntity) targetCreature.Value) return TaskStatus.Success;

        return TaskStatus.Failure;
    }
}
