/*
 * Behavior Designer condition that takes the Human from the shared variable once at start, then on
 * each update returns Success while IsDead is true and Failure otherwise.
 */
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW"), TaskDescription("Returns Success if human is dead.")]
public class HumanIsDead : BasicConditionalTask
{
    public BehaviorDesigner.Runtime.SharedObject humanObject;

    private Human human;

    public override void OnStart()
    {
        human = (Human)humanObject.Value;
    }

    public override TaskStatus TaskUpdate()
    {
        if (human.IsDead)
        {
            return TaskStatus.Success;
        }
        else
        {
            return TaskStatus.Failure;
        }
    }
}
