/*
 * Condition that succeeds when the human is armed and that armament includes a rifle.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Returns Success if human has rifle.")]
public class HumanHasRifle : BasicConditionalTask
{
    public SharedObject humanObject;

    private Human human;

    public override void OnStart()
    {
        this.human = (Human)this.humanObject.Value;
    }

    public override TaskStatus TaskUpdate()
    {
        // An unarmed human fails here before HasRifle is consulted, whatever HasRifle would
        // report.
        if (!human.IsArmed)
        {
            return TaskStatus.Failure;
        }

        return human.HasRifle ? TaskStatus.Success : TaskStatus.Failure;
    }
}
