/*
 * Behaviour-tree action that asks the CellObject2 in a shared variable for its entity via
 * GetEntity(true), stores the result and always reports Success.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("spawns in the real entity")]
public class SpawnEntityFromCellObject : BasicActionTask
{
    public SharedSystemObject cellObject;
    public SharedObject spawnedEntityObject;

    public override TaskStatus TaskUpdate()
    {
        var co = (CellObject2)cellObject.Value;
        spawnedEntityObject.Value = co.GetEntity(true);
        return TaskStatus.Success;
    }
}
