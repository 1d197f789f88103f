/*
 * Plays a named clip on one of the building's animations, optionally stopping or pausing it after
 * a set time. OnStart resolves the clip name and finds the matching Animation among
 * buildingAnimations. TaskUpdate starts playback once, then counts elapsed time.
 */
using System;
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskDescription("Play animation of building.")]
[TaskCategory("HoW")]
public class BuildingPlayAnimation : BasicActionTask {
	public SharedObject building;
	public SharedString animationName;
	public SharedBool dedicatedName;
	public SharedFloat disableAfterSeconds;
    public SharedBool pauseOnStop;

	Building b;
	Animation targetAnimation;
	string animationClip;
	float timeGone;
	bool wasPlayed;
	public override void OnStart(){
		b = (Building)building.Value;

		
		if(dedicatedName.Value){
			animationClip = animationName.Value;
		}else{
			// Without dedicatedName, the clip name is the entity type text, then " - ", then the
			// given animation name.
			animationClip = b.entityType.ToString() + " - " + animationName.Value;
		}

		// The loop has no break, so if several entries match, the last one wins; if none matches,
		// targetAnimation stays null and TaskUpdate succeeds at once.
		for(int i=0;i<b.buildingAnimations.Length;i++){
			if(b.buildingAnimations[i].animationClip.Equals(animationClip)){
				targetAnimation = b.buildingAnimations[i].animation;
			}
		}
		wasPlayed = false;
		timeGone = 0.0f;
	}
	public override TaskStatus TaskUpdate(){

		// A destroyed or despawned building rewinds and stops the clip and ends the task.
		if(((Building)building.Value).IsDestroyed || ((Building)building.Value).IsDespawned){
			if(targetAnimation != null){
				targetAnimation[animationClip].time = 0f;
				targetAnimation.Stop();
			}
			return TaskStatus.Success;
		}
		
		if(targetAnimation != null){
			AnimationClip clip = targetAnimation.GetClip(animationClip);
			if(clip != null){
				if(!wasPlayed){
                    // In pause mode, playback resumes from wherever a speed of 0 paused it instead
                    // of restarting the clip.
                    if (pauseOnStop != null && pauseOnStop.Value){
                        if(!targetAnimation.IsPlaying(animationClip))
							targetAnimation.Play(animationClip);
						targetAnimation[animationClip].speed = 1f;
					}else{
						targetAnimation.Play(animationClip);
					}
					wasPlayed = true;
				}
			}
			// A non-positive duration ends the task right after the clip starts. Otherwise the
			// task runs until elapsed time reaches the limit; for example, 2 seconds at 0.5
			// seconds per frame ends on the fourth tick.
			if(disableAfterSeconds.Value > 0){
				timeGone += Time.deltaTime;
				if(timeGone>=disableAfterSeconds.Value){
                    if (pauseOnStop != null && pauseOnStop.Value){
						targetAnimation[animationClip].speed = 0f;
					}else{
						targetAnimation[animationClip].time = 0f;
						targetAnimation.Stop();
					}
					return TaskStatus.Success;
				}else
					return TaskStatus.Running;
			}
		}
		return TaskStatus.Success;
	}
	public override void OnReset(){
		building = null;
	}
}
