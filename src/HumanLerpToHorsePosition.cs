/*
 * Eases the human onto its horse each tick, blending its rotation toward the horse's rotation and
 * its position toward a point behind the horse, until one of them arrives.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;

[TaskCategory ("HoW")]
[TaskDescription ("Mount humans horse")]
public class HumanLerpToHorsePosition : BasicActionTask
{
    public SharedObject humanObject;
    public SharedObject horseObject;
    public SharedFloat speed;

    private Human human;
    private Horse horse;

    public override void OnStart ()
    {
        human = (Human)humanObject.Value;
        horse = (Horse)horseObject.Value;
    }

    public override TaskStatus TaskUpdate ()
    {
        // The blend factor is frame time scaled by speed, so the human eases toward the target each
        // tick.
        human.CachedTransform.rotation = Quaternion.Lerp (human.CachedTransform.rotation, horse.CachedTransform.rotation, Time.deltaTime * speed.Value);
        Vector3 locPos = human.HumanTemplate.localHorsePosition;
        // The target lies along the horse's backward axis, at the template's local z offset scaled
        // by the human's z scale. For example, z 0.5 at scale 2 puts it 1 unit behind the horse.
        Vector3 newPos = horse.CachedTransform.position + -horse.CachedTransform.forward * (locPos.z * human.CachedTransform.localScale.z);
        human.CachedTransform.position = Vector3.Lerp (human.CachedTransform.position, newPos, Time.deltaTime * speed.Value);
        // Running is returned only while both rotation and position still differ, so success comes
        // as soon as either one matches under Unity's tolerant equality.
        if (human.CachedTransform.rotation != horse.CachedTransform.rotation && human.CachedTransform.position != newPos) {
            return TaskStatus.Running;
        }
        return TaskStatus.Success;
    }
}
