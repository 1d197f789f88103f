/*
 * Behavior-tree action that casts the shared object to Cart on start and passes the configured
 * resource to its SetResource each tick, always succeeding.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using Pathfinding;

[TaskCategory("HoW")]
[TaskDescription("Set cart resource")]
public class CartSetResource : BasicActionTask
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
		this.cart.SetResource(resource);
		return TaskStatus.Success;
	}
}
