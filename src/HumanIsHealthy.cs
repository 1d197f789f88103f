/*
 * Condition that looks up the human's "health" attribute once in OnStart. Each update compares
 * that attribute's Value with the healthLevel threshold.
 */
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW"), TaskDescription("Returns Success if the Health level isbelow healthLevel.")]
public class HumanIsHealthy : BasicConditionalTask
{
    public BehaviorDesigner.Runtime.SharedObject humanObject;

    public BehaviorDesigner.Runtime.SharedFloat healthLevel;

    private Human human;

    private AttributeValue healthValue;

    public override void OnStart()
    {
        human = (Human)humanObject.Value;
        healthValue = human.GetAttribute("health");
    }

    public override TaskStatus TaskUpdate()
    {
        // Success when health is at or under the threshold. For example, a threshold of 30 gives
        // Success for a health of 30 or 12 and Failure for 31.
        if (healthValue.Value <= healthLevel.Value)
        {
            return TaskStatus.Success;
        }
        else
        {
            return TaskStatus.Failure;
        }
    }
}
