/*
 * Behavior-tree action that asks GameBuildings for a random occupy position of the configured type
 * within radius of the human's current position, filtered by forEntityId. OnStart caches the
 * human. Each TaskUpdate searches again and stores a found position in the shared occupiePosition.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

/// <summary>
/// find random occupie position of objects
/// </summary>
[TaskCategory("HoW")]
[TaskDescription("find random occupie position of objects")]
public class HumanGetRandomObjOccupiePosition : BasicActionTask {
	public SharedObject humanObject;

	public OccupiedType type;

	public SharedFloat radius;

	public SharedInt forEntityId;

	public SharedSystemObject occupiePosition;

	private Human human;

	public override void OnStart() {
		human = (Human)humanObject.Value;
	}

	public override TaskStatus TaskUpdate() {
		OccupiePosition occupiePosition = null;
        occupiePosition = GameBuildings.FindRandomObjOccupiePosition(type, human.CachedTransform.position, radius.Value, forEntityId.Value);
		// On a miss the shared output is left untouched, so it may still hold a result from an
		// earlier run.
		if (occupiePosition != null) {
			this.occupiePosition.Value = occupiePosition;
			return TaskStatus.Success;
		}
		return TaskStatus.Failure;
	}
}
