/*
 * Behavior tree action that looks for a burning building near the wagon and writes it to the
 * shared result, succeeding only if one is found.
 */
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Find fire in town")]
public class FireWagonFindFire : BasicActionTask {

    public BehaviorDesigner.Runtime.SharedObject wagonObject;
    public BehaviorDesigner.Runtime.SharedObject resultBuildingObject;

    private FireWagon wagon;

    public override void OnStart() {
        wagon = (FireWagon)wagonObject.Value;
    }

    public override TaskStatus TaskUpdate() {
        Building building = GameBuildings.gb.NearestBuildingOnFire(wagon.CachedTransform.position, wagon.cityEntityId, 0.05f);
        if (building != null) {
            resultBuildingObject.Value = building;
            return TaskStatus.Success;
        }
        // The result is cleared on failure so no building from an earlier search stays in the
        // shared variable.
        resultBuildingObject.Value = null;
        return TaskStatus.Failure;
    }
}
