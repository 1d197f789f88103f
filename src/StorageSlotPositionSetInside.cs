/*
 * Sets two shared flags for a human and an inside storage slot. targetInside means the human must
 * still enter the building, and stayInside means it is already there. The task always succeeds.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Set storage slot position inside.")]
public class StorageSlotPositionSetInside : BasicConditionalTask {
	public SharedObject humanObject;
	public SharedObject buildingObject;
	public SharedSystemObject storageSlotPositionObject;
	public SharedBool targetInside;
	public SharedBool stayInside;
	private StorageSlotPosition storageSlotPosition;
	private Human human;
	private Building building;
	
	public override void OnStart () {
		human = (Human)humanObject.Value;
		building = (Building)buildingObject.Value;
		// Both flags are reset only when a slot exists, so without one they keep their earlier
		// values.
		if (storageSlotPositionObject.Value != null) {
			targetInside.Value = false;
			stayInside.Value = false;
		}
		storageSlotPosition = null;
		if (storageSlotPositionObject != null && storageSlotPositionObject.Value != null) {
			storageSlotPosition = (StorageSlotPosition)storageSlotPositionObject.Value;
		}
	}
	
	public override TaskStatus TaskUpdate()
	{
		// The slot is inside, but the human is not in this building yet.
		if (storageSlotPosition != null && storageSlotPosition.isInside && human.insideBuilding != building) {
			targetInside.Value = true;
		}
		if (storageSlotPosition != null && storageSlotPosition.isInside && human.insideBuilding == building ) {
			stayInside.Value = true;
		}
		return TaskStatus.Success;
	}
}
