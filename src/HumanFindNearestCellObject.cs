/*
 * Delegates the search to ClusterManager2, centred on the human's job position within the given
 * radius, for either a single entity type or a list of types. The result goes into a system-object
 * shared variable.
 */
using System.Collections.Generic;
using UnityEngine;

[BehaviorDesigner.Runtime.Tasks.TaskCategory("HoW")]
[BehaviorDesigner.Runtime.Tasks.TaskDescription("Find the nearest cell object by entity type and radius.")]
public class HumanFindNearestCellObject : BasicActionTask
{
	public BehaviorDesigner.Runtime.SharedObject humanObject;

	public BehaviorDesigner.Runtime.SharedFloat radius;

	public EntityType eType;

	public BehaviorDesigner.Runtime.SharedSystemObject nearestCellObject;

	private Human human;

	/// <summary>
	/// When this list has any entries it overrides eType; when it is empty the single eType is
	/// used.
	/// </summary>
	public List<EntityType> eTypes = new List<EntityType>();

	public override void OnStart()
	{
		human = (Human)humanObject.Value;
	}

	public override BehaviorDesigner.Runtime.Tasks.TaskStatus TaskUpdate()
	{
		if (eTypes.Count == 0)
		{
			nearestCellObject.Value = ClusterManager2.Instance.GetNearestCellObjectByEntityType(eType, human.JobPosition, radius.Value);
		}
		else
		{
			nearestCellObject.Value = ClusterManager2.Instance.GetNearestCellObjectByEntityType(eTypes, human.JobPosition, radius.Value);
		}
		// On failure the shared variable holds whatever the cluster lookup returned, which is null
		// here.
		if (nearestCellObject.Value == null)
		{
			return BehaviorDesigner.Runtime.Tasks.TaskStatus.Failure;
		}
		return BehaviorDesigner.Runtime.Tasks.TaskStatus.Success;
	}
}
