/*
 * Action that plays the shared animal's hit sound and succeeds in the same tick, so the tree moves
 * on at once.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;

[TaskCategory("HoW/Animal")]
[TaskDescription("Play hit sound of animal and return success.")]
public class AnimalPlayHitSound : BasicActionTask
{
    public SharedObject animalObject;

    private Animal animal;

    public override void OnStart()
    {
        // The shared value must hold an Animal, or the cast throws.
        animal = (Animal)animalObject.Value;
    }

    public override TaskStatus TaskUpdate()
    {
        animal.PlayHitSound();

        return TaskStatus.Success;
    }
}
