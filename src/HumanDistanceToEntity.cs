/*
 * Behavior task that measures the straight-line distance between the human and an entity, both
 * read on start, stores it in the shared distance variable and succeeds.
 */
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;

[TaskCategory("HoW")]
[TaskDescription("Get distance to entity")]
public class HumanDistanceToEntity : BasicActionTask 
{
	public SharedObject humanObject;
	public SharedObject entityObject;

	public SharedFloat distance;

	Human human;
	GameEntity entity;

	public override void OnStart()
	{
		human = (Human)humanObject.Value;
		entity = (GameEntity)entityObject.Value;

	}

	public override TaskStatus TaskUpdate()
	{
		distance.Value = UnityEngine.Vector3.Distance(human.CachedTransform.position, entity.CachedTransform.position);
		return TaskStatus.Success;	
	}
}
