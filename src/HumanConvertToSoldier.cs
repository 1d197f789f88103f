/*
 * Behavior task that converts the human into a soldier through the building in fromBuildingObject,
 * which is read on start, and succeeds on the first update.
 */
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;

[TaskCategory("HoW")]
[TaskDescription("Convert to soldier")]
public class HumanConvertToSoldier : BasicActionTask 
{
	public SharedObject humanObject;
	public SharedObject fromBuildingObject;

	Human human;
	Building building;

	public override void OnStart()
	{
		human = (Human)humanObject.Value;
		building = (Building)fromBuildingObject.Value;
	}

	public override TaskStatus TaskUpdate()
	{
		human.ConvertToSoldier(building);
		return TaskStatus.Success;	
	}
}
