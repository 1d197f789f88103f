/*
 * Behavior-tree conditional that scans the human's occupied entities for one of the configured
 * EntityType. On the first match it succeeds, exposing the entity through occupiedEntity when that
 * output is bound.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

/// <summary>
/// Human occupied entity?
/// </summary>
[TaskCategory("HoW")]
[TaskDescription("Human occupied entity?")]
public class HumanHasOccupiedEntity : BasicConditionalTask {
	public SharedObject humanObject;

	public EntityType type;

	public SharedObject occupiedEntity;

	private Human human;

	public override void OnStart() {
		human = (Human)humanObject.Value;
	}

	public override TaskStatus TaskUpdate() {
		// Entries are checked in list order, so the first matching entity wins, and an empty list
		// fails.
		for (int i = 0; i < human.occupiedEntities.Count; i++) {
			if (human.occupiedEntities[i].entity != null && human.occupiedEntities[i].entity.entityType == type) {
				if (!occupiedEntity.IsNone) {
					occupiedEntity.Value = human.occupiedEntities[i].entity;
				}
				return TaskStatus.Success;
			}
			// A null entity reached before any match releases every occupied entity and fails at
			// once; entries after it are not examined.
			if (human.occupiedEntities[i].entity == null) {
				human.UnoccupieAllEntities();
				return TaskStatus.Failure;
			}
		}
		return TaskStatus.Failure;
	}
}
