/*
 * Calls the human's CheckWakeUpOutsideResult once per update and returns Success whatever that
 * check decides; the human is cached in OnStart.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Check disease or death after wakeup")]
public class HumanSleptOutsideResult : BasicActionTask
{
    public SharedObject humanObject;

    private Human human;

    public override void OnStart()
    {
        human = (Human)humanObject.Value;
    }

    public override TaskStatus TaskUpdate()
    {
        human.CheckWakeUpOutsideResult();

        return TaskStatus.Success;
    }
}
