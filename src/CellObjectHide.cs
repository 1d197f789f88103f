/*
 * Hides a cell object from a shared variable: the cast happens in OnStart and the hide in
 * TaskUpdate, which always succeeds.
 */
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;
using UnityEngine;

[TaskCategory("HoW"), TaskDescription("Hide cell object")]
public class CellObjectHide : BasicActionTask
{


    public SharedSystemObject cellObject;
    CellObject2 co;

    public override void OnStart() {
        co = (CellObject2) cellObject.Value;
    }

    public override TaskStatus TaskUpdate()
    {
        co.Hide();

        return TaskStatus.Success;
    }
}
