/*
 * Behavior-tree condition that reads the shared tree's taken flag, the one GameTreeSetTaken
 * writes. It succeeds when the flag is set and fails when it is clear.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Returns success if tree is used")]
public class GameTreeIsTaken : BasicConditionalTask {
	public SharedObject treeObject;

	GameTree tree;

	public override void OnStart () {
		tree = (GameTree)treeObject.Value;
	}
	
	public override TaskStatus TaskUpdate () {
		
			if(tree.taken)
		{
			return TaskStatus.Success;
		}

		return TaskStatus.Failure;
	}
}
