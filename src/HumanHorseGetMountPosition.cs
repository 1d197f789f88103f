/*
 * Action that writes a mount point beside the horse into resultPosition and succeeds at once. The
 * cached human is not used in the computation.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Set horse mount position and returns success.")]
public class HumanHorseGetMountPosition : BasicActionTask
{
    public SharedObject humanObject;
    public SharedObject horseObject;
    public SharedVector3 resultPosition;

    private Human human;
    private Horse horse;

    public override void OnStart()
    {
        this.human = (Human)this.humanObject.Value;
        this.horse = (Horse)this.horseObject.Value;
    }

    public override TaskStatus TaskUpdate()
    {
        // The point lies 0.5 units along the horse's local left (negative right) from its
        // position. The forward term is scaled by zero and adds nothing.
        resultPosition.Value = horse.CachedTransform.position + (-horse.CachedTransform.right * 0.5f) + (horse.CachedTransform.forward * 0.0f);

        return TaskStatus.Success;
    }
}
