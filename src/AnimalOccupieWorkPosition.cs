/*
 * Action that occupies the shared building work position for the shared animal when the bool is
 * true, or releases it when false, then succeeds.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;

[TaskCategory("HoW")]
[TaskDescription("Occupie the workposition.")]
public class AnimalOccupieWorkPosition : BasicActionTask
{
    public SharedObject animalObject;
    public SharedSystemObject workPositionObject;
    public SharedBool value;

    private Animal animal;
    private BuildingWorkPosition wp;

    public override void OnStart()
    {
        animal = (Animal)animalObject.Value;
        // Read on every start; in the false branch this value is never used.
        wp = (BuildingWorkPosition)workPositionObject.Value;
    }

    public override TaskStatus TaskUpdate()
    {
        if (value.Value)
        {
            animal.OccupieWorkPosition(wp);
        }
        else
        {
            // Takes no argument, so releasing does not depend on which work position the shared
            // variable holds.
            animal.UnOccupieWorkPosition();
        }

        return TaskStatus.Success;
    }
}
