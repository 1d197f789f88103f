/*
 * Action that clears whatever resource the human is carrying and reports success in the same
 * update.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Unset the humans current carrying.")]
public class HumanUnsetCarrying : BasicActionTask
{
    public SharedObject humanObject;

    private Human human;

    public override void OnStart()
    {
        // The human is cached here, so TaskUpdate depends on OnStart having run first.
        human = (Human)humanObject.Value;
    }

    public override TaskStatus TaskUpdate()
    {
        human.UnsetCarryResource();
        return TaskStatus.Success;
    }
}
