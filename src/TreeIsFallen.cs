/*
 * Behavior-tree condition that reads the tree's fallen flag fresh on each update, since nothing is
 * cached at start.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Returns Success if tree is fallen.")]
public class TreeIsFallen : BasicConditionalTask {
    public SharedObject entityObject;

	public override void OnStart()
	{
	}

	public override TaskStatus TaskUpdate()
	{
        return ((GameTree)entityObject.Value).fallen ? TaskStatus.Success : TaskStatus.Failure;
	}
}
