/*
 * Action that assigns the status set on the task to the shared animal's Status property and
 * succeeds.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;

[TaskCategory("HoW/Animal")]
[TaskDescription("Set status of animal")]
public class AnimalSetStatus : BasicActionTask
{
    public SharedObject animalObject;
    /// <summary>
    /// A plain field, not a shared variable, so the value is fixed per task instance.
    /// </summary>
    public AnimalStatus status;

    private Animal animal;

    public override void OnStart()
    {
        animal = (Animal)animalObject.Value;
    }

    public override TaskStatus TaskUpdate()
    {
        animal.Status = status;
        return TaskStatus.Success;
    }
}
