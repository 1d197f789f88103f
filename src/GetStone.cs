/*
 * Behavior-tree action that removes one stone through the mine that owns the given occupy
 * position.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Get one stone from stone mine")]
public class GetStone : BasicActionTask {
	public SharedSystemObject occupiePositionObject;

	private StoneMine stoneMine;
	private OccupiePosition occupiePosition;
	public override void OnStart () {
		occupiePosition = (OccupiePosition)occupiePositionObject.Value;
		// The position's entity must be a StonePiece whose mine link was set by
		// StoneMine.OnPlaced, so the mine has to be placed before this task starts.
		stoneMine = ((StonePiece)occupiePosition.entity).mine;
	}
	
	public override TaskStatus TaskUpdate () {
		stoneMine.GetStone(occupiePosition);

		return TaskStatus.Success;
	}
}
