/*
 * Finds the first unoccupied work position of a building, either among all of them or only at one
 * 1-based slot. It stores that position object in a shared variable and fails if none is free.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

[TaskCategory("HoW")]
[TaskDescription("Get free work position.")]
public class BuildingGetFreeWorkposition : BasicActionTask {
    public SharedObject buildingObject;
    [BehaviorDesigner.Runtime.Tasks.Tooltip("Specific position (0 = all)")]
    public SharedInt position;
    public SharedSystemObject resultPosition;
    private Building building;
    private BuildingWorkPosition wp;
    public override void OnStart() {
        building = (Building)buildingObject.Value;
        // The result is reset on each start, so a match from a previous run cannot make this run
        // succeed.
        wp = null;
    }
    public override TaskStatus TaskUpdate() {
        for (int j = 0; j < building.workPositions.Length; j++) {
            // position 0 accepts every index. Otherwise only the index with j + 1 == position is
            // tested; for example, position 2 tests workPositions[1] alone.
            if (position.Value == 0 || (position.Value != 0 && j + 1 == position.Value)) {
                if (!building.workPositions[j].occupied) {
                    wp = building.workPositions[j];
                    break;
                }
            }
        }
        if (wp != null) {
            resultPosition.Value = wp;
            return TaskStatus.Success;
        }
        return TaskStatus.Failure;
    }
}
