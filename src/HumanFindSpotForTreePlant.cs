/*
 * Looks for a random spot within the human's job radius that has no tree nearby, for planting one.
 * Each tick samples a new position, and tries, reset in OnStart, limits how many rejected samples
 * lead to another attempt.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

[TaskCategory("HoW"), TaskDescription("Find spot for tree.")]
public class HumanFindSpotForTreePlant : BasicActionTask
{
	public override void OnStart()
	{
		this.human = (Human)this.humanObject.Value;
		
		this.tries = 0;
	}

	public override TaskStatus TaskUpdate()
	{
		this.position = human.FindRandomPositionInJobRadius(10);
		// A zero vector is taken to mean that no position was found in the radius, and that ends
		// the task at once.
		if (this.position == Vector3.zero) return TaskStatus.Failure;

		// A tree within 2 units of the sample rejects the spot.
		CellObject2 co = ClusterManager2.Instance.GetNearestCellObjectByEntityType(EntityType.Tree, this.position, 2f);
		if (co != null) {
			// With maxTries at 3, ticks one to three return Running and tries rises to 3. The
			// fourth tick's sample, if also rejected, fails, so up to four positions are sampled.
			if (this.tries < this.maxTries.Value) {
				this.tries++;
				return TaskStatus.Running;
			}

			return TaskStatus.Failure;
		}

		this.resultPosition.Value = this.position;
		
		return TaskStatus.Success;
	}

	public SharedObject humanObject;
	public SharedFloat maxTries;
	public SharedVector3 resultPosition;

	private Vector3 position;
	private Human human;
	private int tries;
}
