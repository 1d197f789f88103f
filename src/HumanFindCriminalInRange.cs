using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using System.Collections.Generic;
using UnityEngine;

[TaskCategory("HoW")]
[TaskDescription("Find a criminal in range")]
public class HumanFindCriminalInRange : BasicActionTask
{
	public SharedObject humanObject;
	public SharedFloat radius;
	public SharedVector3 fromPosition;
	public SharedObject humanResult;

	private Human human;

	/// <summary>
	/// OnStart overwrites the shared fromPosition with the job position, so any value bound in the
	/// tree is replaced each time the task starts.
	/// </summary>
	public override void OnStart()
	{
		human = (Human)humanObject.Value;
		fromPosition.Value = human.JobPosition;
	}

	public override TaskStatus TaskUpdate()
	{
		// Only humans of the same home town are searched; a criminal from another town is never
		// found.
		List<Human> humansByTownId = WorldEventHandler.Instance.GetCreatures.Get().HumansByTownId(human.homeTownEntityId, true);
		float num = 0f;
		Human result = null;
		for (int i = 0; i < humansByTownId.Count; i++)
		{
			Human human2 = humansByTownId[i];
			if (!(human2 == this.human) && !human2.IsOccupied() && human2.crimeDone && !human2.IsDead && !human2.IsInside(null) && !human2.inCustody)
			{
				float num2 = Vector3.Distance(fromPosition.Value, human2.CachedTransform.position);
				// A distance of 0 doubles as "nothing picked yet", so a candidate at exactly the
				// search point can be replaced by a farther one.
				if (num2 <= radius.Value && (num == 0f || num > num2))
				{
					result = human2;
					num = num2;
				}
			}
		}
		// humanResult is left untouched on failure and may still hold an earlier target.
		if (result == null)
		{
			return TaskStatus.Failure;
		}
		humanResult.Value = result;
		return TaskStatus.Success;
	}
}
