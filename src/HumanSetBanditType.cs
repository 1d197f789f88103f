/*
 * Behavior tree action that assigns the inspector-set bandit event type to the human and succeeds
 * on its first update.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Set bandit type of human")]
public class HumanSetBanditType : BasicActionTask
{
    public SharedObject humanObject;
    /// <summary>
    /// Plain field, not shared: fixed per task instance.
    /// </summary>
    public BanditEventType type;

    private Human human;

    // Use this for initialization
    public override void OnStart()
    {
        human = (Human)humanObject.Value;
    }

    // Update is called once per frame
    public override TaskStatus TaskUpdate()
    {
        human.banditType = type;

        return TaskStatus.Success;
    }
}
