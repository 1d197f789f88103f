/*
 * Behaviour-tree action that reads a CellObject2 from a shared variable and returns its existing
 * entity. It succeeds only if an entity is already spawned and does not spawn one.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Get the entity of a cell object")]
public class GetEntityFromCellObject : BasicActionTask
{
    public SharedSystemObject cellObject;
    public SharedObject spawnedEntityObject;

    public override TaskStatus TaskUpdate()
    {
        var co = (CellObject2)cellObject.Value;
        if(co.gameEntity != null)
        {
            spawnedEntityObject.Value = co.gameEntity;
            return TaskStatus.Success;
        }
        return TaskStatus.Failure;
    }
}
