/*
 * Copies the walk, run and turning speeds of the human's horse into up to four shared floats. It
 * fails if the human is not mounted.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

[TaskCategory("HoW"), TaskDescription("Get horse speed of human.")]
public class HumanGetHorseSpeed : BasicActionTask
{
	public override void OnStart()
	{
		this.human = (Human)this.humanObject.Value;
	}

	public override TaskStatus TaskUpdate()
	{
		// Only isOnHorse is checked before horse is read, so the horse values are taken only while
		// mounted.
		if (!this.human.isOnHorse) return TaskStatus.Failure;

		// IsNone skips outputs that are not bound in the tree, so each of the four speeds is
		// optional and only the bound ones are written.
		if (!this.horseWalkSpeed.IsNone) {
			this.horseWalkSpeed.Value = this.human.horse.WalkSpeed;
		}

		if (!this.horseWalkAngularSpeed.IsNone) {
			this.horseWalkAngularSpeed.Value = this.human.horse.WalkAngularSpeed;
		}

		if (!this.horseRunSpeed.IsNone) {
			this.horseRunSpeed.Value = this.human.horse.RunSpeed;
		}

		if (!this.horseRunAngularSpeed.IsNone) {
			this.horseRunAngularSpeed.Value = this.human.horse.RunAngularSpeed;
		}

		return TaskStatus.Success;
	}
	
	public SharedObject humanObject;
	public SharedFloat horseWalkSpeed;
	public SharedFloat horseWalkAngularSpeed;
	public SharedFloat horseRunSpeed;
	public SharedFloat horseRunAngularSpeed;
	
	private Human human;
}
