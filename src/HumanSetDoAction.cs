using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Set human to do action.")]
public class HumanSetDoAction : BasicActionTask
{
    public SharedObject humanObject;
    public PlayerAction action;

    private Human human;

    // Use this for initialization
    public override void OnStart()
    {
        human = (Human)humanObject.Value;
    }

    // Update is called once per frame
    public override TaskStatus TaskUpdate()
    {
        human.actionToDo = action;

        // always success
        return TaskStatus.Success;
    }
}
