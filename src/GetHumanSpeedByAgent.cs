/*
 * Copies the current speed of the human's AIPathAgent into a shared float on each update, and
 * always succeeds.
 */
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

[TaskCategory("HoW")]
[TaskDescription("Get the humans speed directly by aiPath.")]
public class GetHumanSpeedByAgent : BasicActionTask {

	public BehaviorDesigner.Runtime.SharedObject humanObject;
	public BehaviorDesigner.Runtime.SharedFloat speed;

	private AIPathAgent pathAgent;

	/// <summary>
	/// OnAwake looks the agent up once, so later updates reuse that component. The human must
	/// already be set in humanObject at this point.
	/// </summary>
	override public void OnAwake()
	{
		pathAgent = ((Human)humanObject.Value).CachedTransform.GetComponent<AIPathAgent>();
	}
	
	override public TaskStatus TaskUpdate()
	{
		speed.Value = pathAgent.speed;

		return TaskStatus.Success;
	}
}
