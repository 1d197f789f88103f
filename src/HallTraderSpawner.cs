/*
 * Behavior-tree action that spawns a trader wagon from the "Units" pool at a random ground point
 * near the hall door. It sends the wagon toward this hall on its outbound leg and then lets it
 * register itself through OnPlaced.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using PathologicalGames;


[TaskCategory("HoW")]
[TaskDescription("Drop Trader")]
public class HallTraderSpawner : BasicActionTask {
	
	public SharedObject buildingObject;
	public float spawnRadius;
	private Hall building;
	
	public override void OnStart () {
		building = (Hall)buildingObject.Value;
	}
	
	public override TaskStatus TaskUpdate()
	{
		Vector3 dPos = building.doorPosition.position; 
		int eId = building.EntityId;
		Vector3 dropPos = building.RandomGroundPoint(dPos, spawnRadius, -0.1f, 0.4f, 2.0f);
		Transform trfObj = PoolManager.Pools["Units"].Spawn("Trader", dropPos, Quaternion.identity);
		TraderWagon trader = trfObj.GetComponentInChildren<TraderWagon>();
		// The pool may hand back a used instance, so the axis offset and the way-back flag are
		// reset before OnPlaced.
		trader.axisTransform.localPosition = Vector3.zero;
		trader.wayBack = false;
		trader.toHall = building;
		trader.OnPlaced();		
		return TaskStatus.Success;
	}
}
