using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Set the crime and return success.")]
public class HumanSetCrimeDone : BasicActionTask
{
    public SharedObject humanObject;
    public SharedBool done;

    private Human human;

    // Use this for initialization
    public override void OnStart()
    {
        human = (Human)humanObject.Value;
    }

    // Update is called once per frame
    public override TaskStatus TaskUpdate()
    {
        human.SetCrimeDone(done.Value);

        // then success
        return TaskStatus.Success;
    }
}
