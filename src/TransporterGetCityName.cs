/*
 * Behavior tree condition that copies the city name of the hall at the transporter's current route
 * post into a shared string, failing without writing when no post is current.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW/Wagon")]
[TaskDescription("Get cityname of current transport")]
public class TransporterGetCityName : BasicConditionalTask {
	public BehaviorDesigner.Runtime.SharedObject transporterObject;
    public SharedString cityName;
	
	private TransportWagon wagon;
	
	public override void OnAwake(){
		wagon = (TransportWagon)transporterObject.Value;
	}

	public override TaskStatus TaskUpdate() {
        if (wagon.currentRoutePost == null)
            return TaskStatus.Failure;
        cityName.Value = wagon.currentRoutePost.tradingPost.GetHall().cityName;
		return TaskStatus.Success;
	}
}
