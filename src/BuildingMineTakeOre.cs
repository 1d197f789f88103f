/*
 * Takes the shared amount of ore from the mine building on each tick and always reports success,
 * whatever the mine still holds.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskDescription("Takes ore from a mine.")]
[TaskCategory("HoW")]
public class BuildingMineTakeOre : BasicConditionalTask{
    public SharedObject buildingObject;
    public SharedInt amount;
    MineBuilding building;
	public override void OnStart(){
		building = (MineBuilding)buildingObject.Value;
	}
	public override TaskStatus TaskUpdate(){
        building.TakeOre(amount.Value);
		return TaskStatus.Success;
	}
}
