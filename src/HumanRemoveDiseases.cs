/*
 * Calls HealDiseases on the human cached in OnStart and succeeds in the same update.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;

[TaskCategory("HoW")]
[TaskDescription("Remove Diseases from human.")]
public class HumanRemoveDiseases : BasicActionTask
{
    public SharedObject humanObject;
    private Human human;

    public override void OnStart()
    {
        human = (Human)humanObject.Value;
    }

    public override TaskStatus TaskUpdate()
    {
        human.HealDiseases();
        return TaskStatus.Success;
    }
}
