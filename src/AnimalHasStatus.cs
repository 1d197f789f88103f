/*
 * Conditional task that succeeds only when the animal's Status equals the status chosen on the
 * task. The animal is read from its shared object on start.
 */
using UnityEngine;
using Pathfinding;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW/Animal")]
[TaskDescription("Returns Success if animal has the status.")]
public class AnimalHasStatus : BasicConditionalTask
{
	#region Variables
	public SharedObject animalObject;
    public AnimalStatus status;

	private Animal animal;
	#endregion

	public override void OnStart()
    {
        this.animal = (Animal) animalObject.Value;
    }

    public override TaskStatus TaskUpdate()
    {
        return animal.Status != this.status ? TaskStatus.Failure : TaskStatus.Success;
    }
}
