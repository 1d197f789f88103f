/*
 * Casts the shared building to Hall at start, then on each update writes the world position of the
 * hall's traderPosition transform into the shared vector and reports Success.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Get Hall Trader position")]
public class HallGetTraderPosition : BasicActionTask 
{
	public SharedObject buildingObject;
	public SharedVector3 position;

	Hall building;

	public override void OnStart()
	{
		building = (Hall)buildingObject.Value;
	}

	public override TaskStatus TaskUpdate()
	{
		position.Value = building.traderPosition.position;

		return TaskStatus.Success;
	}
}
