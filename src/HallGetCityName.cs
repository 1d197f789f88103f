/*
 * Casts the shared object to Hall at start, then on each update writes the hall's cityName into
 * the shared string and reports Success.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Get Hall city name")]
public class HallGetCityName : BasicActionTask 
{
	public SharedObject hallObject;
	public SharedString cityName;

	Hall building;

	public override void OnStart()
	{
		building = (Hall)hallObject.Value;
	}

	public override TaskStatus TaskUpdate()
	{
		cityName.Value = building.cityName;
		return TaskStatus.Success;
	}
}
