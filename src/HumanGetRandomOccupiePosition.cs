/*
 * Behavior-tree action that searches the world's buildings for a random occupy position near the
 * human and writes it to the shared occupiePosition. OnStart caches the human. TaskUpdate either
 * searches only gibbets within radius or runs the general search by type, and fails when nothing
 * is returned.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

/// <summary>
/// find random occupie position
/// </summary>
[TaskCategory("HoW")]
[TaskDescription("find random occupie position")]
public class HumanGetRandomOccupiePosition : BasicActionTask {
	public SharedObject humanObject;

	public OccupiedType type;

	public SharedFloat radius;

	public SharedBool onlyGibbet;

	public SharedSystemObject occupiePosition;

	private Human human;

	public override void OnStart() {
		human = (Human)humanObject.Value;
	}

	public override TaskStatus TaskUpdate() {
		OccupiePosition occupiePosition = null;
		// onlyGibbet is optional: an unset reference or a false value falls through to the general
		// search by type.
		if (onlyGibbet != null && onlyGibbet.Value) {
			occupiePosition = WorldEventHandler.Instance.GetBuildings.Get().FindRandomGibbetOccupiePosition(human.CachedTransform.position, radius.Value);
		}
		else {
			occupiePosition = WorldEventHandler.Instance.GetBuildings.Get().FindRandomOccupiePosition(type, human.CachedTransform.position, radius.Value, true);
		}
		// On failure the shared output keeps whatever it held before.
		if (occupiePosition != null) {
			this.occupiePosition.Value = occupiePosition;
			return TaskStatus.Success;
		}
		return TaskStatus.Failure;
	}
}
