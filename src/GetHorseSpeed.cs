/*
 * Writes one of four horse speeds of the shared human into a shared float, and fails when the
 * human has no horse.
 */
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

[TaskCategory("HoW")]
[TaskDescription("Get horse speed.")]
public class GetHorseSpeed : BasicActionTask {

	public BehaviorDesigner.Runtime.SharedObject humanObject;
	public BehaviorDesigner.Runtime.SharedFloat horseSpeed;
	public bool run;
	public bool angular;

	private Human human;

	public override void OnStart()
	{
		human = (Human)humanObject.Value;
	}

	override public TaskStatus TaskUpdate()
	{
		if(human.horse == null) {
			return TaskStatus.Failure;
		}

		// The two flags pick the value: run with angular gives runAngularSpeed, and neither flag
		// gives walkSpeed.
		if(run) {
			horseSpeed.Value = !angular ? human.horse.runSpeed : human.horse.runAngularSpeed;
		} else {
			horseSpeed.Value = !angular ? human.horse.walkSpeed : human.horse.walkAngularSpeed;
		}

		return TaskStatus.Success;
	}
}
