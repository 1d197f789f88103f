/*
 * Behavior-tree action that lowers the hall's Crime by the game-wide crimeReduce amount on each
 * tick and always succeeds.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Reduce crime in city")]
public class HallReduceCrime : BasicActionTask {
	public SharedObject buildingObject;
	private Hall building;
	
	public override void OnStart () {
		building = (Hall)buildingObject.Value;
	}
	
	public override TaskStatus TaskUpdate()
	{
		building.Crime -= GameManager.Instance.crimeReduce;
		return TaskStatus.Success;
	}
}
