/*
 * Behavior tree action that picks a random ground point around the hall's door within spawnRadius
 * and stores it as the result position; it always succeeds.
 */
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

[TaskCategory("HoW")]
[TaskDescription("Drop Trader")]
public class TraderGetLeavePosition : BasicActionTask {

    public BehaviorDesigner.Runtime.SharedObject buildingObject;
	/// <summary>
	/// Plain float set on the task, not a shared variable, so each task instance has its own
	/// radius.
	/// </summary>
	public float spawnRadius;
    public BehaviorDesigner.Runtime.SharedVector3 resultPosition;

    private Hall building;

    public override void OnStart() {
        // The shared object must hold a Hall, since the cast fails otherwise.
        building = (Hall)buildingObject.Value;
    }

    public override TaskStatus TaskUpdate() {
        Vector3 cityCenterPosition =  building.doorPosition.position;
        resultPosition.Value = building.RandomGroundPoint(cityCenterPosition, spawnRadius, -0.1f, 0.4f, 2);
        return TaskStatus.Success;
    }
}
