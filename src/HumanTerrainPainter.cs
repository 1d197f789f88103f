/*
 * Runs only a timer. Each update adds the frame time, resets the total to zero once it reaches
 * tick, and returns Running.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

[TaskCategory("HoW")]
[TaskDescription("Paint the terrain with dirt")]
public class HumanTerrainPainter : BasicActionTask
{
	public SharedObject humanObject;
	public SharedFloat tick;

	private Human human;

	private float time = 0f;

	public override void OnStart()
	{
		human = (Human)humanObject.Value;
	}

	public override TaskStatus TaskUpdate()
	{
		// time is not reset in OnStart, so a restarted task continues from its previous total.
		if (time >= tick.Value)
		{
			time = 0f;
		}
		time += Time.deltaTime;

		return TaskStatus.Running;
	}
}
