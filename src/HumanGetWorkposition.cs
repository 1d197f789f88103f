/*
 * Behavior-tree action that reports the work position the human occupies: the position object, its
 * one-based slot in the owning entity's workPositions array, and the entity itself. OnStart clears
 * all three outputs. TaskUpdate fills them only when the position and its entity exist.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using System;

/// <summary>
/// Get the current workposition of the human.
/// </summary>
[TaskCategory("HoW")]
[TaskDescription("Get the current workposition of the human.")]
public class HumanGetWorkposition : BasicActionTask {
	public SharedObject humanObject;

	public SharedSystemObject resultWP;

	public SharedInt resultWPPosition;

	public SharedObject resultWPEntity;

	private Human human;

	public override void OnStart() {
		human = (Human)humanObject.Value;
		// Resetting here means a failing update leaves null or 0 rather than results from an
		// earlier run.
		resultWP.Value = null;
		resultWPPosition.Value = 0;
		resultWPEntity.Value = null;
	}

	public override TaskStatus TaskUpdate() {
		if (human.occupieWorkPosition != null && human.occupieWorkPosition.entity != null) {
			resultWP.Value = human.occupieWorkPosition;
			// One-based slot index: the third entry of workPositions gives 3. A position missing
			// from the array makes IndexOf return -1, which gives 0, the same as the reset value.
			resultWPPosition.Value = Array.IndexOf(human.occupieWorkPosition.entity.workPositions, human.occupieWorkPosition) + 1;
			resultWPEntity.Value = human.occupieWorkPosition.entity;
			return TaskStatus.Success;
		}
		return TaskStatus.Failure;
	}
}
