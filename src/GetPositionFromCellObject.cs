/*
 * Reads the spawn position of a cell object into a shared Vector3, and fails when the shared
 * system object is null.
 */
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

[TaskCategory("HoW")]
[TaskDescription("Get the position of the cell object.")]
public class GetPositionFromCellObject : BasicActionTask {

    public BehaviorDesigner.Runtime.SharedSystemObject cellObject;
    public BehaviorDesigner.Runtime.SharedVector3 position;

    public override void OnStart()
	{
	}

	override public TaskStatus TaskUpdate()
	{
        if(cellObject.Value == null) {
            return TaskStatus.Failure;
        }

        // The value is cast to CellObject2, so a non-null value of any other type throws instead
        // of returning Failure.
        position.Value = ((CellObject2)cellObject.Value).SpawnPosition;

        return TaskStatus.Success;
    }
}
