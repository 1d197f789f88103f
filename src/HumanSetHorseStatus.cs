/*
 * Behavior tree action that sets the inspector-chosen animal status on the human's horse, skipping
 * humans without a horse, and always succeeds.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Human set horse status.")]
public class HumanSetHorseStatus : BasicActionTask
{
    public SharedObject humanObject;
    /// <summary>
    /// Plain field, so the status is fixed per task instance.
    /// </summary>
    public AnimalStatus status;

    private Human human;

    // Use this for initialization
    public override void OnStart()
    {
        human = (Human)humanObject.Value;
    }

    // Update is called once per frame
    public override TaskStatus TaskUpdate()
    {
        if (human.horse != null)
        {
            human.horse.Status = status;
        }

        return TaskStatus.Success;
    }
}
