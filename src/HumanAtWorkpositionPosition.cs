/*
 * Succeeds when the human stands within a fixed radius of the transform of the work position it
 * occupies, and negate flips the distance test. Having no occupied work position fails in both
 * modes.
 */
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

[TaskCategory("HoW")]
[TaskDescription("Returns Success if human is at work position.")]
public class HumanAtWorkpositionPosition : BasicConditionalTask {

    public BehaviorDesigner.Runtime.SharedObject humanObject;    
    public BehaviorDesigner.Runtime.SharedBool negate;

    private Human human;
    /// <summary>
    /// A fixed threshold in world units. It is inclusive on the plain side: a distance of 0.12
    /// succeeds and 0.13 fails.
    /// </summary>
    private const float RADIUS = 0.12f;

    public override void OnStart()
	{
        human = (Human)humanObject.Value;
    }

    override public TaskStatus TaskUpdate()
	{
		if(human.occupieWorkPosition == null) {
            return TaskStatus.Failure;
        }

        // The distance is measured in 3D from the human to the occupied position's transform.
        var distance = Vector3.Distance(human.CachedTransform.position, human.occupieWorkPosition.positionTransform.position);

        if (negate.Value) {

            return distance > RADIUS
                ? TaskStatus.Success
                : TaskStatus.Failure;
        } else {
            return distance <= RADIUS
                ? TaskStatus.Success
                : TaskStatus.Failure;
        }
    }
}
