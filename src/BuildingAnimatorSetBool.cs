/*
 * Sets a bool parameter on one of the building's animators to a shared value. The animator is
 * picked once when the task starts, and each update writes the parameter and returns Success.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

[TaskCategory("HoW")]
[TaskDescription("Play animation of an animator.")]
public class BuildingAnimatorSetBool : BasicActionTask {
    public SharedObject buildingObject;
    public SharedInt position;
    public SharedString parameter;
    public SharedBool value;
    private Building building;
    private Animator animator;
    public override void OnStart() {
        building = (Building)buildingObject.Value;
        // position is 1-based, so 1 selects buildingAnimators[0]. A value of 0, or one past the
        // array length, throws here.
        animator = building.buildingAnimators[position.Value - 1];
    }
    public override TaskStatus TaskUpdate() {
        animator.SetBool(parameter.Value, value.Value);
        return TaskStatus.Success;
    }
}
