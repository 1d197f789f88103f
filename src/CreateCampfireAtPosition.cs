/*
 * Behavior-tree action that spawns a campfire from the object pool at a shared position for the
 * human's home town, then ends the campfire-making state that FindCampfireSpot set.
 */
using PathologicalGames;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using Pathfinding;
using UnityEngine;

[TaskCategory("HoW")]
[TaskDescription("Create a campfire at position.")]
public class CreateCampfireAtPosition : BasicActionTask
{
	public SharedObject humanObject;

	public SharedVector3 position;
	
	private Human human;

	public override void OnStart()
	{
		this.human = (Human)this.humanObject.Value;
	}

	public override TaskStatus TaskUpdate()
	{
		Transform trans = PoolManager.Pools["Objects"].Spawn("Campfire2", position.Value, Quaternion.identity);
		Campfire campfire = trans.GetComponent<Campfire>();
		// The town id is assigned before OnPlaced, so placement already sees the campfire tied to
		// the human's town.
		campfire.townEntityId = this.human.homeTownEntityId;
		campfire.OnPlaced();
		human.makingCampfire = false;
		return TaskStatus.Success;
	}
}
