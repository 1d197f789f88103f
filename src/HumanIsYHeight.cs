/*
 * Condition that succeeds when the human's world Y position is under the belowHeight limit.
 */
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW"), TaskDescription("Returns Success if the human y height is below.")]
public class HumanIsYHeight : BasicConditionalTask
{
    public BehaviorDesigner.Runtime.SharedObject humanObject;
    public BehaviorDesigner.Runtime.SharedFloat belowHeight;

    private Human human;

    public override void OnStart()
    {
        human = (Human)humanObject.Value;
    }

    public override TaskStatus TaskUpdate()
    {
        // Zero turns the check off. For example, with belowHeight 5, a y of 4.9 gives Success and
        // a y of 5 gives Failure.
        if (belowHeight.Value != 0)
        {
            if (human.CachedTransform.position.y < belowHeight.Value)
            {
                return TaskStatus.Success;
            }
        }

        return TaskStatus.Failure;
    }
}
