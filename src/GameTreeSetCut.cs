/*
 * Behavior-tree action that writes a shared bool into the shared tree's cut flag, so the same task
 * can set or clear it. It always succeeds.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Set the gametree cut")]
public class GameTreeSetCut : BasicActionTask {
	public SharedObject treeObject;
	public SharedBool value;

	GameTree tree;

	public override void OnStart () {
		tree = (GameTree)treeObject.Value;
	}
	
	public override TaskStatus TaskUpdate () {
		
		tree.cut = value.Value;

		return TaskStatus.Success;
	}
}
