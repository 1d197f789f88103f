/*
 * Behavior-tree condition that succeeds when the shared cart holds an occupie position whose
 * entity and transform both exist, and copies that position and its entity into shared variables
 * for later tasks.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using Pathfinding;

[TaskCategory("HoW")]
[TaskDescription("cart has occupie position")]
public class CartHasOccupiePosition : BasicConditionalTask
{
	public SharedObject cartObject;

	public SharedSystemObject occupiePosition;

	public SharedObject occupieEntity;

	private Cart cart;

	public override void OnStart()
	{
		this.cart = (Cart)this.cartObject.Value;
		// Both outputs are cleared on start, so a Failure never leaves a previous run's position
		// or entity behind.
		this.occupiePosition.Value = null;
		this.occupieEntity.Value = null;
	}
	
	public override TaskStatus TaskUpdate()
	{
		if(this.cart == null)
		{
			return TaskStatus.Failure;
		}
		if(this.cart.occupiePosition != null && this.cart.occupiePosition.entity != null && this.cart.occupiePosition.PositionTransform != null)
		{
			this.occupiePosition.Value = this.cart.occupiePosition;
			this.occupieEntity.Value = this.cart.occupiePosition.entity;
			return TaskStatus.Success;
		}

		return TaskStatus.Failure;
	}
}
