/*
 * Behavior Designer action that changes the AIPathAgent of the creature in creatureObject, then
 * always succeeds. For linear speed it moves toward the target by at most 0.4 per update; for
 * angular speed it sets rotationSpeed at once.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskDescription("Set the creature speed directly by aiPath.")]
[TaskCategory("HoW")]
public class SetCreatureSpeed : BasicActionTask {
    public SharedObject creatureObject;
    public SharedFloat speed;
    public bool angular;

    AIPathAgent pathAgent;
    public override BehaviorDesigner.Runtime.Tasks.TaskStatus TaskUpdate()
    {
        // The component is looked up on every update, and the cast needs creatureObject to hold a
        // Creature.
        pathAgent = ((Creature)creatureObject.Value).CachedTransform.GetComponent<AIPathAgent>();


        if(!angular)
        {
            float speedTo = pathAgent.speed;
            // Each step is clamped so the target is never overshot: from 1.0 toward 3.0 it goes
            // 1.4, then 1.8; from 1.0 toward 1.2 it lands on 1.2.
            if (speed.Value > pathAgent.speed)
                speedTo = pathAgent.speed + 0.4f > speed.Value ? speed.Value : pathAgent.speed + 0.4f;
            else if (speed.Value < pathAgent.speed)
                speedTo = pathAgent.speed - 0.4f < speed.Value ? speed.Value : pathAgent.speed - 0.4f;
            pathAgent.speed = speedTo;
        }
        else
        {
            pathAgent.rotationSpeed = speed.Value;
        }


        return BehaviorDesigner.Runtime.Tasks.TaskStatus.Success;
    }
}
