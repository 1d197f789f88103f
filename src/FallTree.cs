/*
 * Behavior-tree action that makes the shared tree fall, using the shared human's current position.
 * It succeeds after a single update.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Let the tree fall")]
public class FallTree : BasicActionTask {
	public SharedObject treeObject;
    public SharedObject humanObject;


	private GameTree tree;
    private Human human;

	public override void OnStart () {
		// Both casts run once at task start, so a wrong object type in either shared variable
		// throws here.
		tree = (GameTree)treeObject.Value;
        human = (Human)humanObject.Value;
	}
	
	public override TaskStatus TaskUpdate () {

		tree.Fall(human.CachedTransform.position);

		return TaskStatus.Success;
	}
}
