/*
 * Behavior-tree action that calls Remove on the shared tree and succeeds. It reads the tree only
 * once, at task start.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Despawn the tree")]
public class RemoveTree : BasicActionTask {
	public SharedObject treeObject;

	private GameTree tree;
	public override void OnStart () {
		tree = (GameTree)treeObject.Value;
	}
	
	public override TaskStatus TaskUpdate () {
		tree.Remove();

		return TaskStatus.Success;
	}
}
