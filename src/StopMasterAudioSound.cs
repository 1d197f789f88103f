/*
 * Action task that stops a MasterAudio sound group and returns Success on every tick.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;


[TaskCategory("HoW"), TaskDescription ("StopMasterAudio Clip")]
public class StopMasterAudioSound : BasicActionTask
{
	public SharedString clip;
    public SharedObject atEntity;

	private GameEntity entity;
	public override void OnStart()
	{
		entity = null;
		// A variable marked None is never read, so entity stays null.
		if(atEntity.IsNone == false)
			entity = (GameEntity)atEntity.Value;
	}

	public override TaskStatus TaskUpdate ()
	{
		// stop the sound at the entity, or everywhere if there is no entity
		if(entity)
		{
			DarkTonic.MasterAudio.MasterAudio.StopSoundGroupOfTransform (entity.CachedTransform, clip.Value);
		} else {
			DarkTonic.MasterAudio.MasterAudio.StopAllOfSound(clip.Value);
		}
		
		return TaskStatus.Success;
	}
}
