/*
 * Behavior-tree condition that returns Success when the shared cart exists and its IsCarryGoods
 * reports the configured resource; a null cart or any other answer gives Failure.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using Pathfinding;

[TaskCategory("HoW")]
[TaskDescription("cart has resource")]
public class CartIsCarrying : BasicConditionalTask
{
	public SharedObject cartObject;

	public GameResource resource;

	private Cart cart;

	public override void OnStart()
	{
		this.cart = (Cart)this.cartObject.Value;
	}

	public override TaskStatus TaskUpdate()
	{
		if(this.cart == null)
		{
			return TaskStatus.Failure;
		}
		if(this.cart.IsCarryGoods(resource))
		{
			return TaskStatus.Success;
		}
		return TaskStatus.Failure;
	}
}
