/*
 * Calls SpawnBloodSplash on the human cached in OnStart and returns Success after the call, on
 * every update.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("spawn blood splash on human")]
public class HumanSpawnBloodSplash : BasicActionTask
{
    public SharedObject humanObject;

    private Human human;

    public override void OnStart()
    {
        human = (Human)humanObject.Value;
    }

    public override TaskStatus TaskUpdate()
    {
        human.SpawnBloodSplash();

        return TaskStatus.Success;
    }
}
