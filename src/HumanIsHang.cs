/*
 * Condition that takes the Human from humanObject in OnStart and, on every update, returns Success
 * while Hang is true and Failure otherwise.
 */
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW"), TaskDescription("Returns Success if human is hang.")]
public class HumanIsHang : BasicConditionalTask
{
    public BehaviorDesigner.Runtime.SharedObject humanObject;

    private Human human;

    public override void OnStart()
    {
        human = (Human)humanObject.Value;
    }

    public override TaskStatus TaskUpdate()
    {
        if (human.Hang)
        {
            return TaskStatus.Success;
        }
        else
        {
            return TaskStatus.Failure;
        }
    }
}
