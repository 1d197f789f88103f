/*
 * Chooses a 1-based work position on a building and publishes its index, world position and object
 * to shared variables. Without step filters, the configured position is used as given. With a
 * load-step or work-step filter, the first position that matches wins, optionally skipping
 * occupied ones. A result of 0 means nothing usable, and the task fails.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

[TaskCategory("HoW")]
[TaskDescription("Get work position.")]
public class BuildingGetWorkPosition : BasicActionTask {
    public SharedObject buildingObject;
    public SharedInt position;
    public SharedBool useLoadStep;
    public SharedInt hasLoadStep;
    public SharedBool useWorkStep;
    public SharedInt hasWorkStep;
    public SharedBool onlyUnoccupied;
    public SharedInt resultPosition;
    public SharedVector3 workPositionVector;
    public SharedSystemObject workPositionObject;
    private Building building;
    public override void OnStart() {
        building = (Building)buildingObject.Value;
    }
    public override TaskStatus TaskUpdate() {
        if (building.workPositions.Length == 0) {
            return TaskStatus.Failure;
        }
        // Rejects a configured position past the end of the array. For example, position 4 on
        // three work positions gives Failure before any index is used.
        if (building.workPositions.Length < position.Value) {
            return TaskStatus.Failure;
        }
        // This is the starting value and the fallback. If a step search finds nothing, the
        // configured position is used, and 0 then leads to Failure below.
        int result = position.Value;
        if (useLoadStep.Value || useWorkStep.Value) {
            for (int i = 0; i < building.workPositions.Length; i++) {
                // The null test lets the onlyUnoccupied variable be left unassigned; only a set,
                // true value skips positions that hold an entity.
                if (onlyUnoccupied != null) {
                    if (onlyUnoccupied.Value) {
                        if (building.workPositions[i].OccupiedWithEntity) {
                            continue;
                        }
                    }
                }
                // For each index the load step is tested before the work step. For example, with
                // load steps [0, 2, 2], hasLoadStep 2 and index 1 occupied under onlyUnoccupied,
                // the result is 3.
                if (useLoadStep.Value) {
                    if (building.workPositions[i].loadStep == hasLoadStep.Value) {
                        result = i + 1;
                        break;
                    }
                }
                if (useWorkStep.Value) {
                    if (building.workPositions[i].workStep == hasWorkStep.Value) {
                        result = i + 1;
                        break;
                    }
                }
            }
        }
        // Failure here also covers position 0 with no step filter, so the index used below is
        // always at least 1.
        if (result == 0) {
            return TaskStatus.Failure;
        }
        resultPosition.Value = result;
        workPositionVector.Value = building.workPositions[result - 1].positionTransform.position;
        workPositionObject.Value = building.workPositions[result - 1];
        return TaskStatus.Success;
    }
}
