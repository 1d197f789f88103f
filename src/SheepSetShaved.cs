/*
 * Action that sets the sheep's shaveTimer back to zero and reports success in the same tick.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;

[TaskCategory("HoW/Animal")]
[TaskDescription("Set sheep to shaved and return success.")]
public class SheepSetShaved : BasicActionTask
{
    public SharedObject sheepObject;

    private Sheep animal;

    public override void OnStart()
    {
        animal = (Sheep)sheepObject.Value;
    }

    public override TaskStatus TaskUpdate()
    {
        animal.shaveTimer = 0f;
        return TaskStatus.Success;
    }
}
