/*
 * Behavior tree action that copies the unit's current path end point and original end point into
 * shared vectors, each with y forced to 10. It fails when the unit has no path agent or no path.
 * An output whose shared variable is None is skipped.
 */
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

[TaskCategory("HoW"), TaskDescription("Returns reach destination")]
public class UnitGetEndPoint : BasicActionTask {

    public BehaviorDesigner.Runtime.SharedObject unitObject;

    public BehaviorDesigner.Runtime.SharedVector3 endPointResult;

    public BehaviorDesigner.Runtime.SharedVector3 originalEndPointResult;

    private Unit unit;

    public UnitGetEndPoint() {
    }

    public override void OnStart() {
        // The unit is read from the shared object each time the task starts.
        this.unit = (Unit)this.unitObject.Value;
    }

    public override TaskStatus TaskUpdate() {
        if (this.unit.CachedAIPathAgent == null || this.unit.CachedAIPathAgent.GetPath() == null) {
            return TaskStatus.Failure;
        }
        if (this.endPointResult != null && !this.endPointResult.IsNone) {
            Vector3 endPoint = this.unit.CachedAIPathAgent.GetPath().endPoint;
            endPoint.y = 10f;
            this.endPointResult.Value = endPoint;
        }
        if (this.originalEndPointResult != null && !this.originalEndPointResult.IsNone) {
            Vector3 originalEndPoint = this.unit.CachedAIPathAgent.GetPath().originalEndPoint;
            originalEndPoint.y = 10f;
            this.originalEndPointResult.Value = originalEndPoint;
        }
        return TaskStatus.Success;
    }
}
