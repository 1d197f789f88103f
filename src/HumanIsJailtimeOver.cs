/*
 * Condition that succeeds once the human's time in the current status reaches the jail time for
 * its wanted level.
 */
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW"), TaskDescription("Returns Success if human is free to go.")]
public class HumanIsJailtimeOver : BasicConditionalTask
{
    public BehaviorDesigner.Runtime.SharedObject humanObject;

    private Human human;

    public override void OnStart()
    {
        human = (Human)humanObject.Value;
    }

    public override TaskStatus TaskUpdate()
    {
        WantedLevel wantedLevelInfo = GameManager.Instance.wantedLevels[human.wantedLevel];
        // The wanted level indexes the game manager's table. For example, a jailTime of 60 gives
        // Failure at 59.9 and Success from 60 onward.
        if (human.statusTime < wantedLevelInfo.jailTime)
        {
            return TaskStatus.Failure;
        }
        return TaskStatus.Success;
    }
}
