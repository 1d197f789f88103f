/*
 * Behavior-tree action that tests which job item the human currently holds. A configured item must
 * match exactly, while JobItem.None matches any held item. If objectPositionActive is set, the
 * matching item's numbered object must also be active in the hierarchy.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

/// <summary>
/// has job item
/// </summary>
[TaskCategory("HoW")]
[TaskDescription("has job item")]
public class HumanHasJobItem : BasicActionTask {
	public SharedObject humanObject;

	public JobItem jobItem;

	[Tooltip("ObjectPosition of job item is active")]
	public SharedInt objectPositionActive;

	private Human human;

	private JobItemEntity itemEntity;

	public override void OnStart() {
		human = (Human)humanObject.Value;
		// The item entity is fetched only when an item is held and an object slot is requested.
		// Because this happens at start, the entity stays fixed for the run.
		if (human.currentJobItem != 0 && objectPositionActive != null && objectPositionActive.Value != 0) {
			itemEntity = human.jobItems[human.currentJobItem].go.GetComponent<JobItemEntity>();
		}
	}

	public override TaskStatus TaskUpdate() {
		if (human.currentJobItem != 0 && human.currentJobItem==jobItem) {
			// objectPositionActive is one-based: a value of 2 checks itemObjects[1]. If that
			// object is inactive, the match becomes a Failure.
			if (objectPositionActive != null && objectPositionActive.Value != 0 && itemEntity != null && !itemEntity.itemObjects[objectPositionActive.Value - 1].activeInHierarchy) {
				return TaskStatus.Failure;
			}
			return TaskStatus.Success;
		}
		// JobItem.None acts as a wildcard, so holding any item succeeds.
		if (human.currentJobItem != 0 && jobItem == JobItem.None) {
			return TaskStatus.Success;
		}
		return TaskStatus.Failure;
	}
}
