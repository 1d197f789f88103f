/*
 * Condition that takes the Human from humanObject in OnStart and returns Success on each update
 * while the human's disease is anything other than None.
 */
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW"), TaskDescription("Returns Success if human is sick.")]
public class HumanIsSick : BasicConditionalTask
{
    public BehaviorDesigner.Runtime.SharedObject humanObject;

    private Human human;

    public override void OnStart()
    {
        human = (Human)humanObject.Value;
    }

    public override TaskStatus TaskUpdate()
    {
        if (human.disease != HumanDiseaseType.None)
        {
            return TaskStatus.Success;
        }
        return TaskStatus.Failure;
    }
}
