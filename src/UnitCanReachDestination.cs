/*
 * Behavior tree condition that succeeds when the unit's computed path ends, within a small
 * tolerance, where it was originally asked to go, and fails otherwise or when there is no path
 * agent or no path.
 */
using UnityEngine;
using GameUtils;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Returns success if entity can reach its destination")]
public class UnitCanReachDestination : BasicConditionalTask {

	public SharedObject unitObject;

	/// <summary>
	/// Static, so all instances share this tolerance for comparing the path's end point with its
	/// original end point.
	/// </summary>
	private static Vector3 offset = new Vector3(0.1f, 0.1f, 0.1f);

	Unit unit;
	
	public override void OnStart()
	{
		unit = (Unit)unitObject.Value;
	}
	
	public override TaskStatus TaskUpdate()
	{
        if (unit.CachedAIPathAgent == null || unit.CachedAIPathAgent.GetPath() == null)
            return TaskStatus.Failure;
		// end needs to be the same of walking
		if (VectorUtils.VectorInsideVectorWithOffset(unit.CachedAIPathAgent.GetPath().endPoint, unit.CachedAIPathAgent.GetPath().originalEndPoint, offset))
			return TaskStatus.Success;
		return TaskStatus.Failure;
	}
}
