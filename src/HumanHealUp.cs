/*
 * Action that calls HealUp on the human cached at start and succeeds in the same update without
 * checking any outcome.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Heal human up.")]
public class HumanHealUp : BasicActionTask
{
    public SharedObject humanObject;

    private Human human;

    public override void OnStart()
    {
        this.human = (Human)this.humanObject.Value;
    }

    public override TaskStatus TaskUpdate()
    {
        human.HealUp();

        return TaskStatus.Success;
    }
}
