/*
 * Asks GroundResources for the nearest ground resource of a given type to the human, scoped to its
 * home town, and reports whether one was found.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Find the nearest ground resource.")]
public class HumanFindNearestGroundResource : BasicActionTask
{
	public SharedObject humanObject;

	public EntityType type;

	public SharedGroundResource resultGroundResource;

	private Human human;

	public override void OnStart()
	{
		human = (Human)humanObject.Value;
	}

	public override TaskStatus TaskUpdate()
	{
		// The shared output is always overwritten, including with null.
		resultGroundResource.Value = GroundResources.NearestEntityType(type, human.CachedTransform.position, human.homeTownEntityId);
		if (resultGroundResource.Value == null)
		{
			return TaskStatus.Failure;
		}
		return TaskStatus.Success;
	}
}
