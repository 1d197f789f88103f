/*
 * Behavior-tree action that runs the hall's StealMoney for the given human and always succeeds.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Steal money from hall")]
public class HallStealMoney : BasicActionTask {
	public SharedObject humanObject;
	public SharedObject hallObject;
	public SharedString stolenMoney;
	private Hall building;
	private Human human;
	
	public override void OnStart () {
		human = (Human) humanObject.Value;
		building = (Hall) hallObject.Value;
	}
	
	public override TaskStatus TaskUpdate()
	{
		// Appending "" turns the returned amount into text for the shared string that later tasks
		// read.
		stolenMoney.Value = building.StealMoney(human) +  "";
		return TaskStatus.Success;
	}
}
