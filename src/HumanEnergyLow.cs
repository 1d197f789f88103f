using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;

/// <summary>
/// Succeeds only when the energy level is 1 or more.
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
		if(1f > energyLevel.Value)
			return TaskStatus.Failure;
		
		return TaskStatus.Success;	
	}

	public override void OnReset()
	{
	}
}
