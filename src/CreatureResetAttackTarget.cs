/*
 * Behavior tree action that clears the attack target of the creature held in a shared variable
 * and, if the flag is set, also calls ResetAttackFrom, succeeding on the same update.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW"), TaskDescription("Reset the attack target")]
public class CreatureResetAttackTarget : BasicActionTask {

    public SharedObject creatureObject;

    [Tooltip("Reset the target too")]
    public SharedBool resetFromToo;

    Creature creature;

	public override void OnStart () {
        creature = (Creature)creatureObject.Value;
	}
	
	public override TaskStatus TaskUpdate () {
        creature.ResetAttackTarget(true);

        // An unassigned flag counts as false.
        if (resetFromToo != null && resetFromToo.Value)
            creature.ResetAttackFrom();

        return TaskStatus.Success;
	}
}
