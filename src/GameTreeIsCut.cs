/*
 * Behavior-tree condition that reads the shared tree's cut flag, the one GameTreeSetCut writes. It
 * succeeds when the flag is true and fails otherwise.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Returns success if tree is cut")]
public class GameTreeIsCut : BasicConditionalTask {
	public SharedObject treeObject;

	GameTree tree;

	public override void OnStart () {
		tree = (GameTree)treeObject.Value;
	}
	
	public override TaskStatus TaskUpdate () {		
			if(tree.cut)
		{
			return TaskStatus.Success;
		}

		return TaskStatus.Failure;
	}
}
