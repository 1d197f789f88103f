/*
 * Behavior task that, every tick seconds, may give a criminal activity to a human who is not in
 * custody and has none yet. Attribute values and need values are gathered into lists in OnStart.
 * Each check scans attributes and then needs, and the first value whose buffer time, scaled by the
 * human type's multiplier, reaches its crime threshold sets the crime. The task always returns
 * Running.
 */
using BehaviorDesigner.Runtime.Tasks;
using System.Collections.Generic;
using BehaviorDesigner.Runtime;

[TaskDescription("Check if a human starts a criminal activity.")]
[TaskCategory("HoW")]
public class HumanCheckCriminalActivity : BasicActionTask
{
	public SharedObject humanObject;
	public SharedFloat tick;

	Human human;
	float time;
	List<NeedValue> needs = new List<NeedValue>();
	List<AttributeValue> attributes = new List<AttributeValue>();

	public override void OnStart()
	{
		human = (Human)humanObject.Value;
		attributes.Clear();
		needs.Clear();

		foreach(var attr in human.attributes)
		{
			attributes.Add(attr.Value);
		}
		foreach(var need in human.needs)
		{
			needs.Add(need.Value);
		}
	}

	public override TaskStatus TaskUpdate()
	{
		if(time >= tick.Value)
		{
			if(!human.inCustody)
			{
				for(int i=0;i<attributes.Count;i++)
				{
					if(human.criminalActivity != CriminalActivity.None)
						break;
					// Example: a BufferTime of 20 with a multiplier of 1.5 gives 30, which meets a
					// crimeAfterSeconds of 30. The break at the top of the loop ends it on the
					// next pass, so the first match wins.
					if(attributes[i].BufferTime * human.HumanType.bufferTimeMultiplicator >= attributes[i].gameAttribute.crimeAfterSeconds)
					{
						human.criminalActivity = attributes[i].gameAttribute.crime;
						human.criminalValue = attributes[i];
					}
				}
				for(int i=0;i<needs.Count;i++)
				{
					if(needs[i].BufferTime * human.HumanType.bufferTimeMultiplicator >= needs[i].gameType.crimeAfterSeconds)
					{
						// This check runs only after a need qualifies, so a crime already set by
						// the attribute loop keeps precedence over needs.
						if(human.criminalActivity != CriminalActivity.None)
							break;
						human.criminalActivity = needs[i].gameType.crime;
						human.criminalValue = needs[i];

						if(needs[i].gameType is ResourceType)
							human.criminalResource = (ResourceType)needs[i].gameType;
					}
				}
			}
			time = 0f;
		}
			
		time += UnityEngine.Time.deltaTime;
		
		return TaskStatus.Running;	
	}
}
