/*
 * Calls the human's ShitOnGround and returns Success; the human is cached in OnStart.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("spawn shit on human")]
public class HumanSpawnShit : BasicActionTask
{
    public SharedObject humanObject;

    private Human human;

    public override void OnStart()
    {
        human = (Human)humanObject.Value;
    }

    public override TaskStatus TaskUpdate()
    {
        human.ShitOnGround();

        return TaskStatus.Success;
    }
}
