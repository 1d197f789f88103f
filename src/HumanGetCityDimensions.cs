/*
 * Gets the radius of the human's city, measured from its hall, and writes it with a lower bound of
 * minRadius. It fails if the human has no hall.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

[TaskCategory("HoW"), TaskDescription("Get city cimensions of the humans city.")]
public class HumanGetCityDimensions : BasicActionTask
{
	public override void OnStart()
	{
		this.human = (Human)this.humanObject.Value;
	}
	
	public override TaskStatus TaskUpdate()
	{
		if (this.human.GetHall() == null) return TaskStatus.Failure;

		float r = this.human.GetCityDimensions(this.human.GetHall());

		// The radius is clamped from below. With minRadius at 15, a measured radius of 8 becomes
		// 15, and one of 20 stays 20.
		this.radius.Value = r < this.minRadius.Value ? this.minRadius.Value : r;
		
		return TaskStatus.Success;
	}
	
	public SharedObject humanObject;
	public SharedFloat radius;
	public SharedFloat minRadius;
	
	private Human human;
}
