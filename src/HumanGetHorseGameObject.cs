/*
 * Writes the GameObject of the human's horse into a shared variable.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

[TaskCategory("HoW"), TaskDescription("Get the humans horse gameobject.")]
public class HumanGetHorseGameObject : BasicActionTask
{
	public override void OnAwake()
	{
		// The human is cached in OnAwake rather than OnStart, so it is read once and not again on
		// later restarts.
		this.human = (Human)this.humanObject.Value;
	}
	
	public override TaskStatus TaskUpdate()
	{
		// Without a horse, the task still succeeds and leaves the output unchanged.
		if (this.human.horse != null) {
			this.horseGameObject.Value = this.human.horse.CachedGameObject;	
		}
		
		return TaskStatus.Success;
	}

	public SharedObject humanObject;
	public SharedGameObject horseGameObject;
	
	private Human human;
}
