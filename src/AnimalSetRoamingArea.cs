/*
 * Action that re-centres the animal's roaming area on its current position. The area check uses
 * startPosition when the animal has no leader or leads itself.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;

[TaskCategory("HoW/Animal")]
[TaskDescription("Set the animal roaming start position from the animals current position.")]
public class AnimalSetRoamingArea : BasicActionTask
{
    public SharedObject animalObject;

    private Animal animal;

    public override void OnAwake()
    {
        // Read only in OnAwake, so later changes to the shared value are not seen.
        animal = (Animal)animalObject.Value;
    }

    public override TaskStatus TaskUpdate()
    {
        animal.startPosition = animal.CachedTransform.position;
        return TaskStatus.Success;
    }
}
