/*
 * Condition that takes the Human from humanObject once at start and, on every update, returns
 * Success while IsRaging is true and Failure otherwise.
 */
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW"), TaskDescription("Returns Success if human is ragin.")]
public class HumanIsRaging : BasicConditionalTask
{
    public BehaviorDesigner.Runtime.SharedObject humanObject;

    private Human human;

    public override void OnStart()
    {
        human = (Human)humanObject.Value;
    }

    public override TaskStatus TaskUpdate()
    {
        if (human.IsRaging)
        {
            return TaskStatus.Success;
        }
        return TaskStatus.Failure;
    }
}
