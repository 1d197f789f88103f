/*
 * Conditional task that succeeds when the shared work position is null or has no
 * positionTransform, and fails otherwise; OnStart casts the shared value to BuildingWorkPosition.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("returns success if work position is null.")]

public class WorkPositionIsNull : BasicConditionalTask
{
    public SharedSystemObject position;

    BuildingWorkPosition workPosition;

    public override void OnStart()
    {
        workPosition = (BuildingWorkPosition)position.Value;
    }

    public override TaskStatus TaskUpdate()
    {
        if (workPosition == null || workPosition.positionTransform == null)
            return TaskStatus.Success;
        return TaskStatus.Failure;
    }
}
