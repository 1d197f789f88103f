/*
 * Condition that succeeds when the human has a horse whose stand position exists and is marked
 * inside.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Returns Success if human horse is inside.")]
public class HumanHorseIsInside : BasicConditionalTask
{
    public SharedObject humanObject;

    private Human human;

    public override void OnStart()
    {
        this.human = (Human)this.humanObject.Value;
    }

    public override TaskStatus TaskUpdate()
    {
        // Without a horse or a stand position, the task fails rather than reading isInside.
        if (this.human.horse != null && this.human.horse.standPosition != null) 
        {
            return this.human.horse.standPosition.isInside ? TaskStatus.Success : TaskStatus.Failure;
        } else
        {
            return TaskStatus.Failure;
        }
    }
}
