/*
 * Condition that takes the Human from humanObject in OnStart and, on every update, returns Success
 * while isInWaitingArea is set and Failure otherwise.
 */
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW"), TaskDescription("Returns Success if human is in waiting area.")]
public class HumanIsInWaitingArea : BasicConditionalTask
{
    public BehaviorDesigner.Runtime.SharedObject humanObject;

    private Human human;

    public override void OnStart()
    {
        human = (Human)humanObject.Value;
    }

    public override TaskStatus TaskUpdate()
    {
        if (human.isInWaitingArea)
        {
            return TaskStatus.Success;
        }
        return TaskStatus.Failure;
    }

    /// <summary>
    /// The empty override means the base OnReset is never called for this task.
    /// </summary>
    public override void OnReset()
    {

    }
}
