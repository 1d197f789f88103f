/*
 * Behavior-tree action that asks the shared stone mine for the free occupy position nearest the
 * shared human. It stores the result in a shared variable for later tasks.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Get occupie position from stone mine and return success if found")]
public class FindStoneMineOP : BasicActionTask {
	public SharedObject humanObject;
	public SharedObject stoneMineObject;
    public SharedSystemObject resultOccupiePosition;

    private StoneMine stoneMine;
    private Human human;

	public override void OnStart () {
        stoneMine = (StoneMine)stoneMineObject.Value;
        human = (Human)humanObject.Value;
    }
	
	public override TaskStatus TaskUpdate () {

		resultOccupiePosition.Value = stoneMine.GetOccupiePosition(human);

		// A null result means no free, unblocked position exists on any non-empty piece. The null
		// has already overwritten the previous shared value by the time the task fails.
		if (resultOccupiePosition.Value == null) {
			return TaskStatus.Failure;
		}

		return TaskStatus.Success;
	}
}
