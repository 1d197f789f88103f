/*
 * Behavior-tree action that finds a random occupy position for the human's party. The search is
 * centred on the party's main entity rather than the human, and that entity's EntityId is passed
 * as the filter. The result goes to the shared occupiePosition, and the task fails when the human
 * has no party or nothing is found.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

/// <summary>
/// find random occupie position of party
/// </summary>
[TaskCategory("HoW")]
[TaskDescription("find random occupie position of party")]
public class HumanGetRandomPartyOccupiePosition : BasicActionTask {
	public SharedObject humanObject;

	public OccupiedType type;

	public SharedFloat radius;

	public SharedSystemObject occupiePosition;

	private Human human;

	public override void OnStart() {
		human = (Human)humanObject.Value;
	}

	public override TaskStatus TaskUpdate() {
		OccupiePosition occupiePosition = null;
		GameParty party = human.Party;
		// A human without a party fails at once, before any search and without touching the
		// output.
		if (party == null) {
			return TaskStatus.Failure;
		}
        occupiePosition = GameBuildings.FindRandomPartyOccupiePosition(type, party.mainEntity.CachedTransform.position, radius.Value, party.mainEntity.EntityId);
		if (occupiePosition != null) {
			this.occupiePosition.Value = occupiePosition;
			return TaskStatus.Success;
		}
		return TaskStatus.Failure;
	}
}
