/*
 * Behavior-tree condition that succeeds only when the shared object is a StonePiece with a
 * positive amount left.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Is there pieces left on a stone piece")]
public class StonePiecesLeft : BasicConditionalTask {
	public SharedObject stonePieceObject;

	private StonePiece piece;

	public override void OnStart () {
		if(stonePieceObject.Value == null)
		{
			piece = null;
		}
		else
		{
			// A value that is not a StonePiece becomes null instead of throwing, so a wrong type
			// fails the check the same way a missing object does.
			piece = (stonePieceObject.Value is StonePiece) ? ((StonePiece)stonePieceObject.Value) : null;
		}
	}
	
	public override TaskStatus TaskUpdate ()
	{
		if(piece == null)
		{
			return TaskStatus.Failure;
		}

		if(piece.amountLeft > 0)
		{
			return TaskStatus.Success;
		}
		return TaskStatus.Failure;
	}
}
