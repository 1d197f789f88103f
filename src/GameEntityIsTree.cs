/*
 * Behavior-tree condition that succeeds when the shared entity is a GameTree or a subclass of it.
 * A null entity fails because the type test returns false.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Returns success if entity is tree")]
public class GameEntityIsTree : BasicConditionalTask {
	public SharedObject entityObject;

	GameEntity entity;

	public override void OnStart () {
		entity = (GameEntity)entityObject.Value;
	}
	
	public override TaskStatus TaskUpdate ()
	{
		if(entity is GameTree)
		{
			return TaskStatus.Success;
		}

		return TaskStatus.Failure;
	}
}
