/*
 * Condition task that succeeds only while the building burns and is neither destroyed nor
 * despawned, so a building that is gone fails even if it is still flagged on fire.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskDescription("Returns Success if building is storage building.")]
[TaskCategory("HoW")]
public class BuildingIsOnFire : BasicConditionalTask{
    public SharedObject buildingObject;
    Building building;
	public override void OnStart(){
		building = (Building)buildingObject.Value;
	}
	public override TaskStatus TaskUpdate(){
		return (!building.IsOnFire || building.IsDestroyed || building.IsDespawned) ? TaskStatus.Failure : TaskStatus.Success;
	}
}
