/*
 * Behavior-tree action that caches the shared Cart on start, calls its UnOccupiePosition on update
 * and always returns Success.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using Pathfinding;

[TaskCategory("HoW")]
[TaskDescription("Unset cart occupie position")]
public class CartUnoccupiePosition : BasicActionTask
{
	public SharedObject cartObject;

	private Cart cart;

	public override void OnStart()
	{
		this.cart = (Cart)this.cartObject.Value;
	}

	public override TaskStatus TaskUpdate()
	{
		this.cart.UnOccupiePosition();
		return TaskStatus.Success;
	}
}
