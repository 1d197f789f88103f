/*
 * Stores the shared building in the human's onFireBuilding field, or sets that field to null when
 * the shared variable is None, then succeeds. The human is read once in OnStart.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Set human onFireBuilding")]
public class HumanSetOnFireBuilding : BasicActionTask
{
    public SharedObject humanObject;
    public SharedObject buildingObject;

    private Human human;

    public override void OnStart()
    {
        human = (Human)humanObject.Value;
    }

    public override TaskStatus TaskUpdate()
    {
        if (buildingObject.IsNone)
        {
            human.onFireBuilding = null;
        }
        else
        {
            human.onFireBuilding = (Building)buildingObject.Value;
        }
        return TaskStatus.Success;
    }
}
