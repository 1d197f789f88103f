/*
 * Condition that succeeds when the human's banditType equals the BanditEventType chosen on the
 * task.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Bandit type is x")]
public class HumanIsBanditType : BasicConditionalTask
{
    public SharedObject humanObject;
    public BanditEventType type;

    private Human human;

    public override void OnStart()
    {
        this.human = (Human) this.humanObject.Value;
    }

    public override TaskStatus TaskUpdate()
    {
        // The type is a plain field rather than a shared variable, so the tree cannot change it at
        // run time.
        if (human.banditType == type)
        {
            return TaskStatus.Success;
        }

        return TaskStatus.Failure;
    }
}
