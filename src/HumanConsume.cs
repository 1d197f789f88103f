/*
 * Behavior task that has a human consume from a building and writes the returned wait time into
 * waitTimeAfterConsume for later tasks to use.
 */
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;

[TaskCategory("HoW")]
[TaskDescription("Human consume from building.")]
public class HumanConsume : BasicActionTask 
{
	public SharedObject humanObject;
	public SharedObject buildingObject;
	public SharedFloat waitTimeAfterConsume;

	Human human;
	Building building;

	public override void OnStart()
	{
		human = (Human)humanObject.Value;
		building = (Building)buildingObject.Value;
	}

	public override TaskStatus TaskUpdate()
	{
		waitTimeAfterConsume.Value = human.ConsumeBuilding(building);
		// A wait time of exactly zero counts as a failed consume, so the task fails.
		if(waitTimeAfterConsume.Value == 0)
			return TaskStatus.Failure;
		return TaskStatus.Success;	
	}
}
