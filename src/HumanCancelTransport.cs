/*
 * Marks the human's current transport as canceled with the inspector's cancel type, and fails when
 * there is no transport. It only sets these two fields and removes nothing itself.
 */
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

[TaskCategory("HoW")]
[TaskDescription("Human cancel transport")]
public class HumanCancelTransport : BasicActionTask {

    public BehaviorDesigner.Runtime.SharedObject humanObject;
    public TransportCancelType type;

    private Human human;

	public override void OnStart()
	{
        human = (Human)humanObject.Value;
    }

    override public TaskStatus TaskUpdate()
	{
        if(human.currentTransport == null) {
            return TaskStatus.Failure;
        }

        human.currentTransport.Canceled = true;
        human.currentTransport.CancelType = type;
        return TaskStatus.Success;
    }
}
