/*
 * Chooses the shot-death animation parameter, transition and state names, depending on whether the
 * shooter stands in front of or behind the human. The target's transform is cached in OnStart, and
 * TaskUpdate compares it with the human's facing.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

[TaskCategory("HoW"), TaskDescription("Get shoot animation")]
public class HumanGetDeathShootAnimation : BasicActionTask
{
	public override void OnStart()
	{
		this.human = (Human)this.humanObject.Value;
		// The target must be a Creature, and its transform is captured once per start.
		this.targetTransform = ((Creature)this.targetObject.Value).CachedTransform;
	}
	
	public override TaskStatus TaskUpdate()
	{
		// InverseTransformPoint puts the target into the human's local space, where negative z
		// lies behind the human. A target 2 units behind gives z = -2 and picks the back
		// animation. A z of exactly 0 picks the front one.
		if (this.human.CachedTransform.InverseTransformPoint(this.targetTransform.position).z < 0) {
			this.parameter.Value = "isdeath_by_shot_back";
			this.transitionName.Value = "idle -> death_by_shot_back";
			this.stateName.Value = "death_by_shot_back";
		} else {
			this.parameter.Value = "isdeath_by_shot_forward";
			this.transitionName.Value = "idle -> death_by_shot_front";
			this.stateName.Value = "death_by_shot_front";
		}

		return TaskStatus.Success;
	}
	
	public SharedObject humanObject;
	public SharedObject targetObject;
	public SharedString parameter;
	public SharedString transitionName;
	public SharedString stateName;
	
	private Human human;
	private Transform targetTransform;
}
