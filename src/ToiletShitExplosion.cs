/*
 * Behavior-tree action that triggers ShitExplosion on the shared toilet and always succeeds.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using PathologicalGames;


[TaskCategory("HoW")]
[TaskDescription("Shit explosion of toilet.")] 
public class ToiletShitExplosion : BasicActionTask {
	
	public SharedObject toiletObject;
	private Toilet toilet;
	
	public override void OnStart () {
		toilet = (Toilet)toiletObject.Value;
	}
	
	public override TaskStatus TaskUpdate()
	{
		toilet.ShitExplosion();
		return TaskStatus.Success;
	}
}
