/*
 * Action that sets the target object's Animator playback speed to currentSpeed divided by
 * maxSpeed, failing with a warning when no Animator is found.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW/Animal")]
[TaskDescription("Set the speed of the animator")]
public class AnimalVelocityAnimatorSpeed : BasicActionTask
{
    public SharedGameObject targetGameObject;
    public SharedFloat maxSpeed;
    public SharedFloat currentSpeed;

    private Animator animator;

    public override void OnStart()
    {
        // Looked up once per start and cached for the following ticks.
        animator = GetDefaultGameObject(targetGameObject.Value).GetComponent<Animator>();
    }

    public override TaskStatus TaskUpdate()
    {
        if (animator == null)
        {
            Debug.LogWarning("Animator is null");
            return TaskStatus.Failure;
        }

        // Example: currentSpeed 2 and maxSpeed 4 give speed 0.5, half-rate playback; equal values
        // give normal speed.
        animator.speed = currentSpeed.Value / maxSpeed.Value;

        return TaskStatus.Success;
    }
}
