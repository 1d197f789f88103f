/*
 * Behavior tree action that reads the entity held by the human's occupiePosition and stores it in
 * a shared object for later tasks, always succeeding.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Set the humans occupie position entity.")]
public class HumanSetEntityFromOP : BasicActionTask
{
    public SharedObject humanObject;
    public SharedObject entityObject;

    private Human human;

    // Use this for initialization
    public override void OnStart()
    {
        // The human is fixed at start, but the entity is read fresh on each update.
        human = (Human)humanObject.Value;
    }

    // Update is called once per frame
    public override TaskStatus TaskUpdate()
    {
        entityObject.Value = human.occupiePosition.entity;

        return TaskStatus.Success;
    }
}
