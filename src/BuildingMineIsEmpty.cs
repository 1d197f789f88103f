/*
 * Condition task that casts the shared object to a mine building and succeeds only while the mine
 * reports that it is empty.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskDescription("Returns Success if mine is empty.")]
[TaskCategory("HoW")]
public class BuildingMineIsEmpty : BasicConditionalTask{
    public SharedObject buildingObject;
    MineBuilding building;
	public override void OnStart(){
		building = (MineBuilding)buildingObject.Value;
	}
	public override TaskStatus TaskUpdate(){
		return !building.MineIsEmpty ? TaskStatus.Failure : TaskStatus.Success;
	}
}
