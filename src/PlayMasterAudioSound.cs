/*
 * Action task that plays a MasterAudio sound group at the shared entity's transform and returns
 * Success on every tick. It does not play while the group is already sounding on that transform.
 * In follow mode the sound tracks the transform, and otherwise it plays in place once coolDown
 * seconds have built up in cdTime.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW"), TaskDescription ("PlayMasterAudio Clip")]
public class PlayMasterAudioSound : BasicActionTask
{
	public SharedString clip;
    public SharedObject atEntity;
	public SharedVector3 atPosition;
	public SharedFloat coolDown;
	public SharedBool follow;


	private GameEntity entity;
	private float lastTime;
	private float cdTime = -1;
	public override void OnStart()
	{
		entity = null;
		if(atEntity.IsNone == false)
			entity = (GameEntity)atEntity.Value;
	}

	public override TaskStatus TaskUpdate ()
	{
		// With no entity, nothing plays and the task still succeeds.
		if(entity == null)
			return TaskStatus.Success;

		// if playing already, do nothing
		if(DarkTonic.MasterAudio.MasterAudio.IsTransformPlayingSoundGroup(clip.Value, entity.CachedTransform)==true)
			return TaskStatus.Success;

		if(follow.Value == true)  
		{
			DarkTonic.MasterAudio.MasterAudio.PlaySound3DFollowTransformAndForget(clip.Value, entity.CachedTransform);
				cdTime = 0f;

		}else 
		if(cdTime == -1 || coolDown.Value <= cdTime)
		{
			DarkTonic.MasterAudio.MasterAudio.PlaySound3DAtTransformAndForget(clip.Value, entity.CachedTransform);
				cdTime = 0f;

		}

		cdTime += Time.time - lastTime;
		lastTime = Time.time;
		
		return TaskStatus.Success;
	}
}
