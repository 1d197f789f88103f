/*
 * Action task that copies the clip string at animationIndex from the occupie position into
 * resultClip, failing on a null position or an empty animations array.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Returns animation clip.")]
public class OccupiePositionGetAnimationClip : BasicActionTask
{ 
    public SharedSystemObject occupiePositionObject;
    public SharedInt animationIndex;
    public SharedString resultClip;

    private OccupiePosition position;

    public override void OnStart()
    {
        // Read once per start, so a later change to occupiePositionObject is not seen until the
        // task restarts.
        position = (OccupiePosition)occupiePositionObject.Value;
    }

    public override TaskStatus TaskUpdate()
    {
        if (position == null) {
            return TaskStatus.Failure;
        }
        if (position.animations.Length == 0) {
            return TaskStatus.Failure;
        }

        // animationIndex must lie between 0 and animations.Length - 1.
        resultClip.Value = position.animations[animationIndex.Value].animationClip;


        return TaskStatus.Success;
    }
}
