/*
 * Conditional task that succeeds when the animal cached on start is dead and fails otherwise. The
 * check is repeated on every update.
 */
using UnityEngine;
using Pathfinding;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW/Animal")]
[TaskDescription("Returns Success if the animal is dead.")]
public class AnimalIsDead : BasicConditionalTask
{
	public SharedObject animalObject;

	private Animal animal;

	public override void OnStart()
    {
        this.animal = (Animal) animalObject.Value;
    }

    public override TaskStatus TaskUpdate()
    {
        return animal.IsDead ? TaskStatus.Success : TaskStatus.Failure;
    }
}
