/*
 * Behavior tree action that copies a shared bool into the human's entersTown flag and returns
 * success on the first update.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Set enters town and return success.")]
public class HumanSetEntersTown : BasicActionTask
{
    public SharedObject humanObject;
    public SharedBool entersTown;

    private Human human;

    // Use this for initialization
    public override void OnStart()
    {
        // Resolved once per start; later changes to the shared object are not seen by the update.
        human = (Human)humanObject.Value;
    }

    // Update is called once per frame
    public override TaskStatus TaskUpdate()
    {
        human.entersTown = entersTown.Value;

        return TaskStatus.Success;
    }
}
