/*
 * Sets the human's status from the enum chosen on the task and its statusTime from the shared
 * float, then succeeds.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Set status of human")]
public class HumanSetStatus : BasicActionTask
{
    public SharedObject humanObject;
    public HumanStatus status;
    public SharedFloat statusTime;

    private Human human;

    public override void OnStart()
    {
        human = (Human)humanObject.Value;
    }

    public override TaskStatus TaskUpdate()
    {
        human.status = status;
        // When statusTime is None, the time is reset to 0 rather than left at its previous value.
        if (!statusTime.IsNone)
        {
            human.statusTime = statusTime.Value;
        }
        else
        {
            human.statusTime = 0;
        }
        return TaskStatus.Success;
    }
}
