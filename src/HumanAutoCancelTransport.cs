/*
 * Asks the human to cancel its own transport and fails when it has none. The sendEvent flag is
 * passed through to AutoCancelTransport.
 */
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

[TaskCategory("HoW")]
[TaskDescription("Human auto cancel transport")]
public class HumanAutoCancelTransport : BasicActionTask {

    public BehaviorDesigner.Runtime.SharedObject humanObject;
    public BehaviorDesigner.Runtime.SharedBool sendEvent;

    private Human human;

	public override void OnStart()
	{
        human = (Human)humanObject.Value;
    }

    override public TaskStatus TaskUpdate()
	{
        if(!human.HasTransport) {
            return TaskStatus.Failure;
        }

        // A missing field, or a variable set to None, passes false so that .Value is never read.
        if(sendEvent == null || sendEvent.IsNone) {
            human.AutoCancelTransport(false);
        } else {
            human.AutoCancelTransport(sendEvent.Value);
        }

        return TaskStatus.Success;
    }
}
