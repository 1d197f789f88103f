/*
 * Action that takes one unit of leather from the shared animal through TakeLeather(1) and always
 * reports success.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;

[TaskCategory("HoW/Animal")]
[TaskDescription("Take leather from animal and return success.")]
public class AnimalTakeLeather : BasicActionTask
{
    public SharedObject animalObject;

    private Animal animal;

    public override void OnStart()
    {
        animal = (Animal)animalObject.Value;
    }

    public override TaskStatus TaskUpdate()
    {
        animal.TakeLeather(1);
        return TaskStatus.Success;
    }
}
