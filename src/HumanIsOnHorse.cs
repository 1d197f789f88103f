/*
 * Condition that takes the Human from humanObject once at start and, on every update, returns
 * Success while isOnHorse is set and Failure otherwise.
 */
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW"), TaskDescription("Returns Success if the human is on a horse.")]
public class HumanIsOnHorse : BasicConditionalTask
{
    public BehaviorDesigner.Runtime.SharedObject humanObject;

    private Human human;

    public override void OnStart()
    {
        human = (Human)humanObject.Value;
    }

    public override TaskStatus TaskUpdate()
    {
        if (human.isOnHorse)
        {
            return TaskStatus.Success;
        }
        return TaskStatus.Failure;
    }
}
