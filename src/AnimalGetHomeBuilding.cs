/*
 * Action task that copies the animal's home building into buildingResult and succeeds only when
 * one exists. Otherwise it fails and leaves buildingResult unchanged.
 */
using UnityEngine;
using Pathfinding;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW/Animal")]
[TaskDescription("Gets home building and returns Success.")]
public class AnimalGetHomeBuilding : BasicActionTask
{
    public SharedObject animalObject;
    public SharedObject buildingResult;

    private Animal animal;

    public override void OnStart()
    {
        this.animal = (Animal) this.animalObject.Value;
    }

    public override TaskStatus TaskUpdate()
    {
        if (animal.homeBuilding != null) {
            buildingResult.Value = animal.homeBuilding;

            return TaskStatus.Success;
        }

        return TaskStatus.Failure;
    }
}
