/*
 * Condition task that succeeds only when the cached building's type is flagged as an NPC building;
 * the building is read from the shared variable once in OnStart.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskDescription("Returns Success if building is npc building.")]
[TaskCategory("HoW")]
public class BuildingIsNPC : BasicConditionalTask{
    public SharedObject buildingObject;
    Building building;
	public override void OnStart(){
		building = (Building)buildingObject.Value;
	}
	public override TaskStatus TaskUpdate(){
		return (!building.BuildingType.isNPCBuilding) ? TaskStatus.Failure : TaskStatus.Success;
	}
}
