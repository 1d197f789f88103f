/*
 * Conditional task that succeeds while the shared energy level is below 1 and fails at 1 or above.
 */
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;

/// <summary>
/// Succeeds only when the energy level is below 1.
/// </summary>
[TaskCategory("HoW")]
[TaskDescription("Returns Success if energy is low.")]
public class HumanEnergyLow : BasicConditionalTask 
{
	public SharedFloat energyLevel;
	Human human;

	public override void OnStart()
	{
		human = GetComponent<Human>();
	}

	public override TaskStatus TaskUpdate()
	{
		// Example: 0.99 succeeds and 1.0 fails.
		if(1f > energyLevel.Value)
			return TaskStatus.Success;
		
		return TaskStatus.Failure;	
	}

	public override void OnReset()
	{
	}
}
