/*
 * Condition that takes the Human from humanObject once at start and, on every update, returns
 * Success while the human's type is flagged isNPC and Failure otherwise.
 */
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW"), TaskDescription("Returns Success if the human is npc.")]
public class HumanIsNPC : BasicConditionalTask
{
    public BehaviorDesigner.Runtime.SharedObject humanObject;

    private Human human;

    public override void OnStart()
    {
        human = (Human)humanObject.Value;
    }

    public override TaskStatus TaskUpdate()
    {
        if (human.HumanType.isNPC)
        {
            return TaskStatus.Success;
        }
        return TaskStatus.Failure;
    }
}
