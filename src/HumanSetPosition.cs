/*
 * Writes the shared world-space position straight to the human's cached transform and succeeds, so
 * the human jumps there within one update instead of walking.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Set position of human")]
public class HumanSetPosition : BasicActionTask
{
    public SharedObject humanObject;
    public SharedVector3 position;

    private Human human;

    public override void OnStart()
    {
        human = (Human)humanObject.Value;
    }

    public override TaskStatus TaskUpdate()
    {
        human.CachedTransform.position = position.Value; 

        return TaskStatus.Success;
    }
}
