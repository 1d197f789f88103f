/*
 * Succeeds when LookForWeapons returns true and fails otherwise. Any searching or equipping is
 * done by that call.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;

[TaskCategory ("HoW")]
[TaskDescription ("look fro weapon")]
public class HumanLookForWeapon : BasicActionTask
{
    public SharedObject humanObject;

    private Human human;

    public override void OnStart ()
    {
        human = (Human)humanObject.Value;
    }

    public override TaskStatus TaskUpdate ()
    {
        if (human.LookForWeapons ()) {
            return TaskStatus.Success;
        }
        return TaskStatus.Failure;
    }
}
