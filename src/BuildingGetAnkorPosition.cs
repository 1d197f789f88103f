/*
 * Resolves a world position for a building anchor, for a given human, and stores it in a shared
 * Vector3. The building and human are read from shared variables at task start.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

[TaskCategory("HoW")]
[TaskDescription("Get ankor position")]
public class BuildingGetAnkorPosition : BasicActionTask {
    public SharedObject buildingObject;
    public SharedObject humanObject;
    public SharedBuildingPositionAnkor ankor;
    public SharedVector3 resultPosition;
    private Building building;
    private Human human;
    public override void OnStart() {
        building = (Building)buildingObject.Value;
        human = (Human)humanObject.Value;
    }
    public override TaskStatus TaskUpdate() {
        // The third argument is passed as null. The result is whatever
        // Building.GetBuildingPosition returns for this anchor and human.
        resultPosition.Value = building.GetBuildingPosition(ankor.Value, human, null);
        return TaskStatus.Success;
    }
}
