/*
 * Condition that succeeds while the weather system's current hour lies inside the free-time window
 * of the configured human type.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;

[TaskCategory("HoW")]
[TaskDescription("Returns Success if human type has free time.")]
public class HumanTypeHasFreetime : BasicConditionalTask
{
	public EntityType type;

	public override TaskStatus TaskUpdate()
	{
		int hcount = WorldEventHandler.Instance.WeatherSystem.Get ().hourCounter;

        HumanType ht = GameCreatures.GetHumanTypeByEntityType(type);
		int a = ht.freeTimeStart;
		int b = ht.freeTimeEnd;

		// The window includes its start and excludes its end, and it wraps when start exceeds end:
		// start 22 and end 6 succeed at hour 23 and hour 3 but fail at 12, while equal bounds
		// never succeed.
		if((hcount >= a && hcount < b) ||
		   (a > b && (hcount >= a || hcount < b)))
		{
			return TaskStatus.Success;
		}

		return TaskStatus.Failure;
	}
}
