/*
 * Copies the shared int into the human's workPosition field and succeeds, with no check on the
 * value; the human is cached in OnStart.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Set work position and return success.")]
public class HumanSetWorkposition : BasicActionTask
{
    public SharedObject humanObject;
    public SharedInt position;

    private Human human;

    public override void OnStart()
    {
        human = (Human)humanObject.Value;
    }

    public override TaskStatus TaskUpdate()
    {
        human.workPosition = position.Value;

        return TaskStatus.Success;
    }
}
