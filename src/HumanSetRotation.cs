/*
 * Writes the shared rotation straight to the human's cached transform and succeeds, turning the
 * human within one update with no blending.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Set rotation of human")]
public class HumanSetRotation : BasicActionTask
{
    public SharedObject humanObject;
    public SharedQuaternion rotation;

    private Human human;

    public override void OnStart()
    {
        human = (Human)humanObject.Value;
    }

    public override TaskStatus TaskUpdate()
    {
        human.CachedTransform.rotation = rotation.Value;

        return TaskStatus.Success;
    }
}
