/*
 * Condition that compares the human's statusTime with a configured time. The mode is chosen by two
 * flags, and exact equality is used when neither flag is set.
 */
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;

[TaskCategory("HoW"), TaskDescription("Returns Success if human status time is x.")]
public class HumanIsStatusTime : BasicConditionalTask
{
    public BehaviorDesigner.Runtime.SharedObject humanObject;
    public BehaviorDesigner.Runtime.SharedFloat time;
    public BehaviorDesigner.Runtime.SharedBool greaterThan;
    public BehaviorDesigner.Runtime.SharedBool smallerThan;

    private Human human;

    public override void OnStart()
    {
        human = (Human)humanObject.Value;
    }

    public override TaskStatus TaskUpdate()
    {
        // greaterThan takes priority. If both flags are set, smallerThan is never consulted.
        if (greaterThan.Value)
        {
            // Inclusive test. For example, with time 10, a statusTime of 10 gives Success.
            if (human.statusTime >= time.Value)
            {
                return TaskStatus.Success;
            }
            else
            {
                return TaskStatus.Failure;
            }
        }
        else if (smallerThan.Value)
        {
            // Strict test. For example, with time 10, a statusTime of 10 gives Failure and 9.5
            // gives Success.
            if (human.statusTime < time.Value)
            {
                return TaskStatus.Success;
            }
            else
            {
                return TaskStatus.Failure;
            }
        }
        else
        {
            // Exact float equality: a statusTime of 10.001 against a time of 10 gives Failure.
            if (human.statusTime == time.Value)
            {
                return TaskStatus.Success;
            }
            else
            {
                return TaskStatus.Failure;
            }
        }
    }
}
