/*
 * Behavior-tree action that makes the human occupy the first unoccupied cart among the building's
 * connected entities, succeeding if one is found and failing otherwise.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Occupie cart from building.")]
public class OccupieCart : BasicActionTask
{
    public SharedObject humanObject = null;
    public SharedObject buildingObject;

    private Building building;
    private Human human;

    public override void OnStart()
    {
        building = (Building) buildingObject.Value;
        human = (Human) humanObject.Value;
    }

    public override TaskStatus TaskUpdate()
    {
        // Entries are scanned in list order and the first free cart wins; an empty list fails
        // straight away.
        for (int index = 0; index < building.connectedEntities.Count; index++)
        {
            if (building.connectedEntities[index].entity.entityType == EntityType.Cart && !building.connectedEntities[index].entity.IsOccupied())
            {
                human.OccupieEntity(building.connectedEntities[index].entity);
                return TaskStatus.Success;
            }
        }

        return TaskStatus.Failure;
    }
}
