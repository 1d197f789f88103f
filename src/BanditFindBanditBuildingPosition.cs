/*
 * Action that looks for an intact bandit building near the human and writes its position to
 * foundPosition. The human is cast from the shared object once in OnStart. Each tick does a sphere
 * query of radius 7 around the human, limited by the layer mask.
 */
using BehaviorDesigner.Runtime;

using BehaviorDesigner.Runtime.Tasks;

using UnityEngine;

[TaskCategory("HoW")]

[TaskDescription("Find bandit building position and return success.")]

public class BanditFindBanditBuildingPosition : BasicActionTask
{

	public SharedObject humanObject;

	public SharedVector3 foundPosition;

	private Human human;

	public override void OnStart()
	{
		this.human = (Human)this.humanObject.Value;
	}

	public override TaskStatus TaskUpdate()
	{
		Collider[] colliders = Physics.OverlapSphere(this.human.CachedTransform.position, 7f, 1024);
		foreach (Collider collider in colliders)
		{
			BanditBuilding banditBuilding = collider.gameObject.GetComponent<BanditBuilding>();
			if (banditBuilding != null && !banditBuilding.IsOnFire && !banditBuilding.IsDestroyed)
			{
				this.foundPosition.Value = banditBuilding.CachedTransform.position;
				return TaskStatus.Success;
			}
		}
		// If the sphere hits nothing, the human's own position counts as found. If there are hits
		// but none is a building that is neither burning nor destroyed, the task fails.
		if (colliders.Length == 0)
		{
			this.foundPosition.Value = this.human.CachedTransform.position;
			return TaskStatus.Success;
		}
		return TaskStatus.Failure;
	}
}
