/*
 * Condition that looks up the human's "hunger" attribute once in OnStart and compares its Value
 * with the hungerLevel threshold on each update.
 */
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory ("HoW"), TaskDescription ("Returns Success if the Hunger level is/below hungerLevel.")]
public class HumanIsHungry : BasicConditionalTask
{
    public BehaviorDesigner.Runtime.SharedObject humanObject;
    public BehaviorDesigner.Runtime.SharedFloat hungerLevel;

    private Human human;
    private AttributeValue hungerValue;

    public override void OnStart()
    {
        human = (Human)humanObject.Value;

        hungerValue = human.GetAttribute("hunger");
    }

    public override TaskStatus TaskUpdate()
    {
        // The comparison includes equality. For example, with hungerLevel 20, a hunger of 20 gives
        // Success and a hunger of 20.5 gives Failure.
        if (hungerValue.Value <= hungerLevel.Value)
            return TaskStatus.Success;
        else
            return TaskStatus.Failure;
    }
}
