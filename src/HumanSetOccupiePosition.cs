/// <summary>
/// Behavior tree action that writes the shared value, cast to OccupiePosition, into the human's
/// occupiePosition and sets its Occupied flag, then succeeds. The human is read once in OnStart.
/// </summary>
[BehaviorDesigner.Runtime.Tasks.TaskCategory("HoW")]
[BehaviorDesigner.Runtime.Tasks.TaskDescription("Set the OccupiePosition and return success.")]
public class HumanSetOccupiePosition : BasicActionTask
{
    public BehaviorDesigner.Runtime.SharedSystemObject occupiePosition;

    public BehaviorDesigner.Runtime.SharedObject humanObject;
    private Human human;

    public override void OnStart()
    {
        human = (Human)humanObject.Value;
    }

    public override BehaviorDesigner.Runtime.Tasks.TaskStatus TaskUpdate()
    {
        human.occupiePosition = (OccupiePosition)occupiePosition.Value;
        human.occupiePosition.Occupied = true;
        return BehaviorDesigner.Runtime.Tasks.TaskStatus.Success;
    }
}
