/*
 * Resolves where a human should move at a building for a given anchor and resource. It prefers a
 * storage slot position and falls back to the building's own position for that anchor. The chosen
 * slot, or null, is stored for later tasks. A zero target counts as failure.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using TooltipAttribute = BehaviorDesigner.Runtime.Tasks.TooltipAttribute;

[TaskCategory("HoW")]
[TaskDescription("Set the position of the building ankor")]
public class NextBuildingPosition : BasicActionTask {
	public SharedBuildingPositionAnkor ankor;
	public SharedGameResource resource;
	public SharedObject humanObject;
	[Tooltip("The building that will let us know the next move position")]
	public SharedObject building;
	[Tooltip("Returned Vector3 of the target position")]
	public SharedVector3 targetPosition;
	public SharedSystemObject slotPositionObject;

	public override TaskStatus TaskUpdate()
	{
		Building b = (Building) building.Value;
		Human h = (Human)humanObject.Value;
		StorageSlotPosition slotPos = b.GetSlotPosition(ankor.Value, h, resource.Value);
		// Stored even when null, so later slot tasks such as StorageSlotPositionIsInside see that
		// no slot was found.
		slotPositionObject.Value = slotPos;
		if (slotPos != null) {
			targetPosition.Value = b.GetPositionByStorageSlotPosition (ankor.Value, slotPos, h);
		} else {
			targetPosition.Value = b.GetBuildingPosition(ankor.Value, h, resource.Value);
		}
		// prüfen ob aktueller Bot bereits im Gebäude ist, dann überschreiben wir die TargetPosition mit dem aktuellen Standort.
		if (slotPos != null && slotPos.isInside && h.insideBuilding == b) {
			targetPosition.Value = h.CachedTransform.position;
		}
		// Vector3.zero is treated as "no position", so a target exactly at the world origin also
		// fails.
		if (targetPosition.Value == Vector3.zero) {
			return TaskStatus.Failure;
		}
		return TaskStatus.Success;
	}
}
