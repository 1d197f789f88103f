/*
 * Condition that succeeds when the human's transport has a resource type and amount that
 * GameManager.ResourceIsLogwalk accepts.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Returns Success if transport is equal with logwalk resource.")]
public class HumanTransportIsLogWalk : BasicConditionalTask
{
    public SharedObject humanObject;
    private Human human;

    public override void OnStart()
    {
        human = (Human)humanObject.Value;
    }

    public override TaskStatus TaskUpdate()
    {
        // Only a null transport fails here; every other transport is handed to GameManager.
        if (human.currentTransport == null)
        {
            return TaskStatus.Failure;
        }

        if (GameManager.ResourceIsLogwalk(human.currentTransport.ResourceEntityType, human.currentTransport.Amount))
        {
            return TaskStatus.Success;
        }

        return TaskStatus.Failure;
    }
}
