/*
 * Condition that succeeds only when the human HasTransport and that transport is Canceled. It also
 * fails when there is no transport, so Failure does not tell the two cases apart.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Returns Success if transport is canceled.")]
public class HumanTransportIsCanceled : BasicConditionalTask
{
    public SharedObject humanObject;
    private Human human;

    public override void OnStart()
    {
        human = (Human)humanObject.Value;
    }

    public override TaskStatus TaskUpdate()
    {
        if (!human.HasTransport)
        {
            return TaskStatus.Failure;
        }

        if (human.currentTransport.Canceled)
        {
            return TaskStatus.Success;
        }

        return TaskStatus.Failure;
    }
}
