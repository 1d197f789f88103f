/*
 * Action that calls Death on the shared animal and reports success in the same tick.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;

[TaskCategory("HoW/Animal")]
[TaskDescription("Set animal dead and return success.")]
public class AnimalSetDead : BasicActionTask
{
    public SharedObject animalObject;

    private Animal animal;

    public override void OnStart()
    {
        animal = (Animal)animalObject.Value;
    }

    public override TaskStatus TaskUpdate()
    {
        // set animal dead
        animal.Death();
        // Succeeds whatever Death does, so the tree proceeds at once.
        return TaskStatus.Success;
    }
}
