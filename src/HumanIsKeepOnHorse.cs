/*
 * Condition that takes the Human from humanObject once at start and, on every update, returns
 * Success while the keepOnHorse flag is set and Failure otherwise.
 */
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW"), TaskDescription("Returns Success if the human is on a horse.")]
public class HumanIsKeepOnHorse : BasicConditionalTask
{
    public BehaviorDesigner.Runtime.SharedObject humanObject;

    private Human human;

    public override void OnStart()
    {
        human = (Human)humanObject.Value;
    }

    public override TaskStatus TaskUpdate()
    {
        if (human.keepOnHorse)
        {
            return TaskStatus.Success;
        }
        return TaskStatus.Failure;
    }
}
