/*
 * Behavior tree action that sets the human's chatPartner from a second shared object and succeeds
 * at once.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Set human chat partner")]
public class HumanSetChatPartner : BasicActionTask
{
    public SharedObject humanObject;
    public SharedObject chatPartner;

    private Human human;

    // Use this for initialization
    public override void OnStart()
    {
        human = (Human)humanObject.Value;
    }

    // Update is called once per frame
    public override TaskStatus TaskUpdate()
    {
        // Cast on each update, so a null shared value clears the partner.
        human.chatPartner = (Human)chatPartner.Value;

        return TaskStatus.Success;
    }
}
