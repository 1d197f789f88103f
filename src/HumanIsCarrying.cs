/*
 * Condition that asks the human, through IsCarryGoods, whether it carries goods matching the
 * Resources array set on the task, and returns Success or Failure accordingly.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Returns Success if human is carry something.")]
public class HumanIsCarrying : BasicConditionalTask
{
    public SharedObject humanObject;
    public GameResource[] Resources;

    private Human human;

    public override void OnStart()
    {
        this.human = (Human) this.humanObject.Value;
    }

    public override TaskStatus TaskUpdate()
    {
        return human.IsCarryGoods(Resources) ? TaskStatus.Success : TaskStatus.Failure;
    }
}
