using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using System.Collections.Generic;
using UnityEngine;

[TaskCategory("HoW")]
[TaskDescription("Find a fight enemy in range")]
public class HumanFindFightEnemyInRange : BasicActionTask
{
	public SharedObject humanObject;
	public SharedFloat radius;
	public SharedVector3 fromPosition;
	public SharedBool includeHorses;
	public SharedObject humanResult;

	private Human human;

	public override void OnStart()
	{
		human = (Human)humanObject.Value;
		// The search centre is fixed where the human stands when the task starts; later movement
		// does not shift it.
		fromPosition.Value = human.RawCachedTransform.position;
	}

	public override TaskStatus TaskUpdate()
	{
		List<Human> humansByTownId = WorldEventHandler.Instance.GetCreatures.Get().HumansByTownId(human.homeTownEntityId, true);
		float num = 0f;
		Human result = null;
		for (int i = 0; i < humansByTownId.Count; i++)
		{
			Human human2 = humansByTownId[i];
			// Picks bystanders: not fighting, not criminals, not lawmen, not working, outside and
			// free; riders count only when includeHorses is set.
			if (human2 != this.human && (includeHorses.Value || !human2.isOnHorse) && human2.status != HumanStatus.Fighting && !human2.IsOccupied() && !human2.crimeDone && human2.HumanType.entityType != EntityType.Lawman && !human2.IsDead && !human2.IsInside(null) && !human2.inCustody && !human2.isWorking)
			{
				float num2 = Vector3.Distance(fromPosition.Value, human2.RawCachedTransform.position);
				if (num2 <= radius.Value && (num == 0f || num > num2))
				{
					result = human2;
					num = num2;
				}
			}
		}
		if (result == null)
		{
			return TaskStatus.Failure;
		}
		humanResult.Value = result;
		return TaskStatus.Success;
	}
}
