/*
 * Action that calls StopFollow on the shared animal and succeeds in the same tick.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;

[TaskCategory("HoW/Animal")]
[TaskDescription("Unfollow creature.")]
public class AnimalUnfollowCreature : BasicActionTask
{
    public SharedObject animalObject;

    private Animal animal;

    public override void OnStart()
    {
        animal = (Animal)animalObject.Value;
    }

    public override TaskStatus TaskUpdate()
    {
        animal.StopFollow();

        return TaskStatus.Success;
    }
}
