/*
 * Behavior-tree action that reads a cart and an OccupiePosition from shared variables on start and
 * assigns the position to the cart.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using Pathfinding;

[TaskCategory("HoW")]
[TaskDescription("Set cart occupie position")]
public class CartOccupiePosition : BasicActionTask
{
	public SharedObject cartObject;

	public SharedSystemObject occupiePosition;

	private Cart cart;

	private OccupiePosition position;

	public override void OnStart()
	{
		this.cart = (Cart)this.cartObject.Value;
		this.position = (OccupiePosition)this.occupiePosition.Value;
	}
	
	public override TaskStatus TaskUpdate()
	{
		// These are the same three checks CartHasOccupiePosition makes, so a position whose entity
		// or transform has gone fails instead of being handed to the cart.
		if(this.position == null || this.position.entity == null || this.position.PositionTransform == null)
		{
			return TaskStatus.Failure;;
		}
		this.cart.OccupiePosition(this.position);
		return TaskStatus.Success;
	}
}
