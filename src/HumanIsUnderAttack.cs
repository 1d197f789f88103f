/*
 * Condition that succeeds only when the human is being attacked, is not working, and has no
 * criminal activity.
 */
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW"), TaskDescription("Returns Success if the human is under attack.")]
public class HumanIsUnderAttack : BasicConditionalTask
{
    public BehaviorDesigner.Runtime.SharedObject humanObject;

    private Human human;

    public override void OnStart()
    {
        human = (Human)humanObject.Value;
    }

    public override TaskStatus TaskUpdate()
    {
        // All three must hold. For example, an attacked human who is working returns Failure.
        if (human.isAttacked && !human.isWorking && human.criminalActivity == CriminalActivity.None)
        {
            return TaskStatus.Success;
        }
        return TaskStatus.Failure;
    }
}
