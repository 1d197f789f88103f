/*
 * Condition that takes the Human from humanObject in OnStart and, on every update, returns Success
 * while its escortingPrisoner flag is set and Failure otherwise.
 */
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW"), TaskDescription("Is escorting prisoner human")]
public class HumanIsEscortingPrisoner : BasicConditionalTask
{
    public BehaviorDesigner.Runtime.SharedObject humanObject;

    private Human human;

    public override void OnStart()
    {
        human = (Human)humanObject.Value;
    }

    public override TaskStatus TaskUpdate()
    {
        if (human.escortingPrisoner)
        {
            return TaskStatus.Success;
        }
        return TaskStatus.Failure;
    }
}
