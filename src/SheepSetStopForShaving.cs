/*
 * Action that copies the shared bool into the sheep's stopForShaving flag and succeeds. Passing
 * false clears the flag again.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;

[TaskCategory("HoW/Animal")]
[TaskDescription("Set sheep stop and return success.")]
public class SheepSetStopForShaving : BasicActionTask
{
    public SharedObject sheepObject;
    public SharedBool value;

    private Sheep animal;

    public override void OnStart()
    {
        animal = (Sheep)sheepObject.Value;
    }

    public override TaskStatus TaskUpdate()
    {
        animal.stopForShaving = value.Value;
        return TaskStatus.Success;
    }
}
