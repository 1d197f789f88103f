/*
 * Behavior-tree action that asks one shared stone piece for its free occupy position nearest the
 * shared human, writing the result to a shared variable.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Get occupie position from stone piece and return success if found")]
public class FindStonePieceOP : BasicActionTask {
	public SharedObject humanObject;
	public SharedObject stonePieceObject;
    public SharedSystemObject resultOccupiePosition;

    private StonePiece stonePiece;
    private Human human;

	public override void OnStart ()
	{
        stonePiece = (StonePiece)stonePieceObject.Value;
        human = (Human)humanObject.Value;
    }
	
	public override TaskStatus TaskUpdate ()
	{
        resultOccupiePosition.Value = stonePiece.GetOccupiePosition(human);

        // The shared result has already been set to null here, so a position left over from an
        // earlier run does not survive a failure.
        if(resultOccupiePosition.Value == null)
            return TaskStatus.Failure;

        return TaskStatus.Success;
	}
}
