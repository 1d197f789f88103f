/*
 * Action that takes one unit of meat from the shared animal through TakeMeat(1) and always reports
 * success.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;

[TaskCategory("HoW/Animal")]
[TaskDescription("Take meat from animal and return success.")]
public class AnimalTakeMeat : BasicActionTask
{
    public SharedObject animalObject;

    private Animal animal;

    public override void OnStart()
    {
        animal = (Animal)animalObject.Value;
    }

    public override TaskStatus TaskUpdate()
    {
        animal.TakeMeat(1);
        return TaskStatus.Success;
    }
}
