/*
 * Behavior Designer action that copies the two value variables into the linear and angular speed
 * variables on each update and succeeds at once.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskDescription("Set movement speed variables")]
[TaskCategory("HoW")]
public class SetMoveSpeed : BasicActionTask {
    public SharedFloat moveSpeedVariable, moveAngularSpeedVariable;
    public SharedFloat moveSpeedValue, moveAngularSpeedValue;

    public override BehaviorDesigner.Runtime.Tasks.TaskStatus TaskUpdate()
    {
        moveSpeedVariable.Value = moveSpeedValue.Value;
        moveAngularSpeedVariable.Value = moveAngularSpeedValue.Value;
        return BehaviorDesigner.Runtime.Tasks.TaskStatus.Success;
    }

}
