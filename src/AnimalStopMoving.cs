/*
 * Action that calls StopMoving on the shared animal and succeeds in the same tick, without waiting
 * for it to halt.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;

[TaskCategory("HoW/Animal")]
[TaskDescription("Set animal stop moving and return success.")]
public class AnimalStopMoving : BasicActionTask
{
    public SharedObject animalObject;

    private Animal animal;

    public override void OnStart()
    {
        animal = (Animal)animalObject.Value;
    }

    public override TaskStatus TaskUpdate()
    {
        animal.StopMoving();
        return TaskStatus.Success;
    }
}
