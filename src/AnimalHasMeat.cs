/*
 * Conditional task that succeeds while the animal's MeatAmount is above zero and fails at zero or
 * below. The animal is cached from its shared object on start.
 */
using UnityEngine;
using Pathfinding;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW/Animal")]
[TaskDescription("Returns Success if animal has meat left.")]
public class AnimalHasMeat : BasicConditionalTask
{
    #region Variables
    public SharedObject animalObject;

    private Animal animal;
    #endregion

    public override void OnStart()
    {
        this.animal = (Animal) animalObject.Value;
    }

    public override TaskStatus TaskUpdate()
    {
        return animal.MeatAmount <= 0 ? TaskStatus.Failure : TaskStatus.Success;
    }
}
