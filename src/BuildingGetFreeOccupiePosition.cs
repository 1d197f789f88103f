/*
 * Searches the building's occupy positions for the first unoccupied one of the configured type and
 * stores it in a shared object. The search runs from either end of the array. The result only
 * counts as found when it also has an entity and a position transform. Otherwise the task fails.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

[TaskCategory("HoW")]
[TaskDescription("Get free occupie position.")]
public class BuildingGetFreeOccupiePosition : BasicActionTask {
    public SharedObject buildingObject;
    public OccupiedType type;
    public SharedSystemObject occupiePosition;
    public SharedBool bottomFirst;
    private Building building;
    private OccupiePosition oPosition;
    public override void OnStart() {
        building = (Building)buildingObject.Value;
        // The cached result is cleared on each start, so an earlier run's match does not carry
        // into this one.
        oPosition = null;
    }
    public override TaskStatus TaskUpdate() {
        // With bottomFirst set, the scan runs from the last index down. For example, with free
        // matches at indices 1 and 3, it picks 3 instead of 1.
        if (bottomFirst.Value) {
            for (int i = building.occupiePositions.Length - 1; i >= 0; i--) {
                if (!building.occupiePositions[i].Occupied && building.occupiePositions[i].type == type) {
                    oPosition = building.occupiePositions[i];
                    break;
                }
            }
        } else {
            for (int i = 0; i < building.occupiePositions.Length; i++) {
                if (!building.occupiePositions[i].Occupied && building.occupiePositions[i].type == type) {
                    oPosition = building.occupiePositions[i];
                    break;
                }
            }
        }
        // A free slot without an entity or PositionTransform gives Failure, not a search for the
        // next candidate, because the loop has already stopped.
        if (oPosition != null && oPosition.entity != null && oPosition.PositionTransform != null) {
            occupiePosition.Value = oPosition;
            return TaskStatus.Success;
        }
        return TaskStatus.Failure;
    }
}
