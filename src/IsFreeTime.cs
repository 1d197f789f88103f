/*
 * Behavior tree condition that succeeds when the referenced human has free time and fails
 * otherwise.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;


[TaskCategory("HoW")]
[TaskDescription("Returns Success if its free time.")]
public class IsFreeTime : BasicConditionalTask
{
    public SharedObject humanObject;
    public override TaskStatus TaskUpdate()
    {
        // Casts the shared object to Human, so it must hold a Human.
        if (((Human)humanObject.Value).HasFreeTime)
        {
            return TaskStatus.Success;
        }
        return TaskStatus.Failure;
    }
}
