/*
 * Condition task that succeeds only when a storage slot position was set at start and is marked
 * inside.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Returns Success if storage slot position is inside.")]
public class StorageSlotPositionIsInside : BasicConditionalTask {
	public SharedSystemObject storageSlotPositionObject;
	private StorageSlotPosition storageSlotPosition;
	
	public override void OnStart () {
		// The slot is cached once, so a value set after OnStart is not seen until the next start.
		if (storageSlotPositionObject != null && storageSlotPositionObject.Value != null) {
			storageSlotPosition = (StorageSlotPosition)storageSlotPositionObject.Value;
		}
	}
	
	public override TaskStatus TaskUpdate()
	{
		if (storageSlotPosition == null) {
			return TaskStatus.Failure;
		}
		if (storageSlotPosition.isInside) {
			return TaskStatus.Success;
		}
		return TaskStatus.Failure;
	}
}
