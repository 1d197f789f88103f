/*
 * Action task that sets the target position of the creature's AIPathAgent to the shared position
 * and succeeds in the same update.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Set the creature position directly by AIAgent.")]
public class SetCreatureAgentPosition : BasicActionTask
{
    public SharedObject creatureObject;
    public SharedVector3 position;

    private AIPathAgent pathAgent;

    public override void OnStart()
    {
        // Fetched once per start, so later changes to creatureObject are not picked up.
        pathAgent = ((Creature) creatureObject.Value).CachedAIPathAgent;
    }

    public override TaskStatus TaskUpdate()
    {
        pathAgent.target.position = position.Value;

        return TaskStatus.Success;
    }
}
