/*
 * Turns a human a little on each tick until it faces the same way as a building's 1-based work
 * position, driving the walk and optional rotate animator flags meanwhile. OnStart caches the
 * building, the human and the animator, and TaskUpdate returns Running until the turn ends.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskDescription("Rotate in Work Position.")]
[TaskCategory("HoW")]
public class BuildingRotateToWP : BasicActionTask{
    public SharedObject buildingObject;
	public SharedObject humanObject;
	public SharedInt position;
	public SharedString rotateAnimation;
    Building building;
	Human human;
	Animator humanAnimator;
	Quaternion lastQuaternion;
	public override void OnStart(){
		building = (Building)buildingObject.Value;
		human = (Human)humanObject.Value;
		humanAnimator = human.CachedAnimator;
		// An all-zero quaternion never compares equal to a real rotation, so the first tick cannot
		// end early through the no-progress check.
		lastQuaternion = new Quaternion(0f, 0f, 0f, 0f);
	}
	public override TaskStatus TaskUpdate(){
		if(building.workPositions.Length == 0)
			return TaskStatus.Failure;
		
		if(building.workPositions.Length<position.Value)
			return TaskStatus.Failure;
		
		float angle = Quaternion.Angle(human.CachedTransform.rotation, building.workPositions[position.Value-1].positionTransform.rotation);
		// The task ends when the rotation is within 0.05 degrees, or when it did not change since
		// the last tick, which stops the task if something else holds the rotation still.
		if(lastQuaternion == human.CachedTransform.rotation || angle <= 0.05f){
			humanAnimator.SetBool("walk",false);
			// rotateAnimation and its value are null-checked here.
			if(rotateAnimation != null && !string.IsNullOrEmpty(rotateAnimation.Value))
				humanAnimator.SetBool(rotateAnimation.Value,false);
			return TaskStatus.Success;
		}
        if (rotateAnimation != null && rotateAnimation.Value.Length > 0)
            humanAnimator.SetBool(rotateAnimation.Value, true);
        humanAnimator.SetBool("walk", true);
        lastQuaternion = human.CachedTransform.rotation;
        // The turn is at most 200 degrees per second, so turning 90 degrees takes about 0.45
        // seconds.
        human.CachedTransform.rotation = Quaternion.RotateTowards(human.CachedTransform.rotation, building.workPositions[position.Value - 1].positionTransform.rotation, 200f * Time.deltaTime);
		return TaskStatus.Running;
	}
	public override void OnReset(){
		human = null;
        building = null;
	}
}
