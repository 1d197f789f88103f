/*
 * Condition that takes the Human from humanObject in OnStart and, on every update, returns Success
 * while its escortedToGibbet flag is set and Failure otherwise.
 */
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW"), TaskDescription("Is escorted to gibbet")]
public class HumanIsEscortedToGibbet : BasicConditionalTask
{

    public BehaviorDesigner.Runtime.SharedObject humanObject;

    private Human human;

    public override void OnStart()
    {
        human = (Human)humanObject.Value;
    }

    public override TaskStatus TaskUpdate()
    {
        if (human.escortedToGibbet)
        {
            return TaskStatus.Success;
        }
        return TaskStatus.Failure;
    }
}
