/*
 * Behavior-tree action that copies the position and rotation of the shared cart's connectSpot
 * transform into shared variables each tick and always succeeds.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using Pathfinding;
using UnityEngine;

[TaskCategory("HoW")]
[TaskDescription("Return cart connector position")]
public class GetCartConnectPosition : BasicActionTask
{
	public SharedObject cartObject;

	public SharedVector3 position;

	public SharedQuaternion rotation;

	private Cart cart;

	public override void OnStart()
	{
		this.cart = (Cart)this.cartObject.Value;
	}

	public override TaskStatus TaskUpdate()
	{
		this.position.Value = this.cart.connectSpot.position;
		this.rotation.Value = this.cart.connectSpot.rotation;
		return TaskStatus.Success;
	}
}
