using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW"), TaskDescription ("Entity lerp in position")]
public class GameEntityLerpInPosition : BasicActionTask
{
    public SharedObject entityObject;
    public SharedVector3 position;
	public SharedFloat speed;
    private GameEntity entity;

	public override void OnStart()
	{
		entity = (GameEntity)entityObject.Value;
	}
	public override TaskStatus TaskUpdate ()
	{
		// Time.time counts from game start. The factor reaches 1 once time × speed does, e.g.
		// speed 0.5 after 2 s, and then the entity lands on the target in one step.
		entity.CachedTransform.position = Vector3.Lerp(entity.CachedTransform.position, position.Value, Time.time* speed.Value);
		
		// Unity's vector comparison tolerates tiny differences, so near-arrival counts as arrived.
		if(entity.CachedTransform.position !=  position.Value)
			return TaskStatus.Running;
		
			return TaskStatus.Success;

	}
}
