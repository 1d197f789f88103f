/*
 * Behavior tree action that sets the human's leavesTown and leavesTownRunning flags from a shared
 * value and an optional running flag, then succeeds.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Set human leaveTown")]
public class HumanSetLeaveTown : BasicActionTask
{
    public SharedObject humanObject;
    public SharedBool value;
    public SharedBool running;

    private Human human;

    // Use this for initialization
    public override void OnStart()
    {
        human = (Human)humanObject.Value;
    }

    // Update is called once per frame
    public override TaskStatus TaskUpdate()
    {
        // shared running false or not set
        if (running == null || !running.Value)
        {
            // Both flags always end up opposite: a true value with running unset gives leavesTown
            // true and leavesTownRunning false; with running true the roles swap.
            human.leavesTown = value.Value;
            human.leavesTownRunning = !value.Value;
        } else
        {
            human.leavesTownRunning = value.Value;
            human.leavesTown = !value.Value;
        }

        return TaskStatus.Success;
    }
}
