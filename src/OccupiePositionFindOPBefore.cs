/*
 * Condition task that finds the given occupie position in the building's array by type and
 * transform. It succeeds with the entry just before it, if that entry is free.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Find occupie position before occupiePosition")] 
public class OccupiePositionFindOPBefore : BasicConditionalTask {
	
	public SharedObject buildingObject;
	public OccupiedType type;
	public SharedSystemObject occupiePosition;
	public SharedSystemObject resultOccupiePosition;
	private Building building;
	private OccupiePosition oPosition;
	
	public override void OnStart () {
		building = (Building)buildingObject.Value;
		oPosition = (OccupiePosition)occupiePosition.Value;
	}
	
	public override TaskStatus TaskUpdate()
	{
		for (int i = 0; i < building.occupiePositions.Length; i++) {
			if (building.occupiePositions[i].type == type && building.occupiePositions[i].PositionTransform == oPosition.PositionTransform) {
				// The first entry has nothing before it.
				if (i == 0) {
					return TaskStatus.Failure;
				}
				// The neighbour is taken from the full array at index i-1, whatever its type.
				if (!building.occupiePositions[i-1].Occupied) {
					resultOccupiePosition.Value = building.occupiePositions[i-1];
					return TaskStatus.Success;
				} else {
					return TaskStatus.Failure;
				}				
			}
		}
		return TaskStatus.Failure;
	}
}
