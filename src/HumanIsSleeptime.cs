/*
 * Condition that takes the Human from humanObject once at start and, on every update, returns
 * Success while HumanMustSleep is true and Failure otherwise.
 */
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW"), TaskDescription("Returns Success if human needs to sleep.")]
public class HumanIsSleeptime : BasicConditionalTask
{
    public BehaviorDesigner.Runtime.SharedObject humanObject;

    private Human human;

    public override void OnStart()
    {
        human = (Human)humanObject.Value;
    }

    public override TaskStatus TaskUpdate()
    {
        if (human.HumanMustSleep)
        {
            return TaskStatus.Success;
        }
        return TaskStatus.Failure;
    }
}
