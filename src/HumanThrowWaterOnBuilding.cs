/*
 * Calls the human's ThrowWaterOnBuilding with the building read in OnStart and succeeds; later
 * changes to the shared building variable are not seen.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Human throw water on building")]
public class HumanThrowWaterOnBuilding : BasicActionTask
{
    public SharedObject humanObject;
    public SharedObject buildingObject;

    private Human human;
    private Building building;


    public override void OnStart()
    {
        human = (Human)humanObject.Value;
        building = (Building)buildingObject.Value;
    }

    public override TaskStatus TaskUpdate()
    {
        human.ThrowWaterOnBuilding(building);

        return TaskStatus.Success;
    }
}
