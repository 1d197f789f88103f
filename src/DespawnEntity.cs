/*
 * Despawns the game entity in a shared variable, cast once in OnStart and despawned in TaskUpdate
 * before reporting success.
 */
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;
using UnityEngine;

[TaskCategory("HoW"), TaskDescription("Despawn entity.")]
public class DespawnEntity : BasicActionTask {
	public SharedObject entityObject;
	GameEntity entity;

	public override void OnStart () {
		entity = (GameEntity) entityObject.Value;
	}

	public override TaskStatus TaskUpdate () {
		entity.Despawn ();

		return TaskStatus.Success;
	}
}
