/*
 * Behavior task that reads a human and a cart from shared variables on start, connects the human
 * to that cart on the first update, and succeeds.
 */
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;

[TaskCategory("HoW")]
[TaskDescription("Connect to cart and return success")]
public class HumanConnectToCart : BasicActionTask 
{
	public SharedObject humanObject;
	public SharedObject cartObject;

	Human human;
	Cart cart;

	public override void OnStart()
	{
		human = (Human)humanObject.Value;
		cart = (Cart)cartObject.Value;
	}

	public override TaskStatus TaskUpdate()
	{
		human.ConnectToCart(cart);
		return TaskStatus.Success;	
	}
}
