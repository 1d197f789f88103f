/*
 * Conditional task that reads the creature once in OnStart and then reports Success while InWater
 * is set, and Failure otherwise.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Returns Success if creature is in water")]
public class CreatureInWater : BasicConditionalTask
{
	public SharedObject creatureObject;

	private Creature creature;

	public override void OnStart(){
		creature = (Creature)creatureObject.Value;
	}

	public override TaskStatus TaskUpdate()
	{
		return creature.InWater ? TaskStatus.Success : TaskStatus.Failure;
	}
}
