/*
 * Behavior tree action that asks the human to find a job through FindAJob and maps that call's
 * boolean result to success or failure.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Set the humans entity id in a free job slot.")]
public class HumanSetJobBuilding : BasicActionTask
{
    public SharedObject humanObject;

    private Human human;

    // Use this for initialization
    public override void OnStart()
    {
        human = (Human)humanObject.Value;
    }

    // Update is called once per frame
    public override TaskStatus TaskUpdate()
    {
        // This task does no search of its own; it only reports what FindAJob returns.
        bool found = human.FindAJob();

        if (found)
        {
            return TaskStatus.Success;
        } else
        {
            return TaskStatus.Failure;
        }
    }
}
