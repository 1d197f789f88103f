/*
 * Condition task that checks whether an occupie position holds a given index among the building's
 * positions of the same type.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Is occupie position at index")] 
public class OccupiePositionIsAtIndex : BasicConditionalTask {
	
	public SharedObject buildingObject;
	public OccupiedType type;
	public SharedSystemObject occupiePosition;
	public SharedInt index;
	private Building building;
	private OccupiePosition oPosition;
	
	public override void OnStart () {
		building = (Building)buildingObject.Value;
		oPosition = (OccupiePosition)occupiePosition.Value;
	}
	
	public override TaskStatus TaskUpdate()
	{
		int i2 = 0;
		bool found = false;
		for (int i = 0; i < building.occupiePositions.Length; i++) {
			if (building.occupiePositions[i].type == type) {
				if (building.occupiePositions[i] == oPosition) {
					found = true;
					break;
				}
				// Counts same-type entries before the match. For types [Horse, Cart, Horse] with
				// the third entry as target, i2 ends at 1.
				i2++;
			}
		}
		if (found && i2 == index.Value) {
			return TaskStatus.Success;
		} 
		return TaskStatus.Failure;
	}
}
