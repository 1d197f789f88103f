/*
 * Behavior tree action that hands the human the entity type and amount of a shared game resource,
 * fails if none is set, and can also record that resource type as produced.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Set the resource as humans carrying.")]
public class HumanSetCarrying : BasicActionTask
{
    public SharedObject humanObject;
    public SharedGameResource setResource;
    public GameResource Resource;
    public SharedBool produced;

    private Human human;

    // Use this for initialization
    public override void OnStart()
    {
        human = (Human)humanObject.Value;
    }

    // Update is called once per frame
    public override TaskStatus TaskUpdate()
    {
        // An empty shared resource fails the task before the human is changed.
        if (setResource.Value == null)
        {
            return TaskStatus.Failure;
        }

        human.SetCarryResource(setResource.Value.ResourceType.entityType, setResource.Value.Amount, true);
        if (produced.Value)
        {
            human.SetResourceProduced(setResource.Value.ResourceType);
        }

        return TaskStatus.Success;
    }
}
