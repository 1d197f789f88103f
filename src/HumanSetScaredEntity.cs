/*
 * Stores the shared entity in the human's scaredEntity field, or sets that field to null when the
 * shared variable is None, then succeeds. The human is read once in OnStart.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Set human scaredEntity")]
public class HumanSetScaredEntity : BasicActionTask
{
    public SharedObject humanObject;
    public SharedObject scaredEntityObject;

    private Human human;

    public override void OnStart()
    {
        human = (Human)humanObject.Value;
    }

    public override TaskStatus TaskUpdate()
    {
        if (scaredEntityObject.IsNone)
        {
            human.scaredEntity = null;
        }
        else
        {
            human.scaredEntity = (GameEntity)scaredEntityObject.Value;
        }
        return TaskStatus.Success;
    }
}
