/*
 * Conditional task that succeeds when the animal's disease is anything but HumanDiseaseType.None
 * and fails otherwise. The animal is read from its shared object on start.
 */
using UnityEngine;
using Pathfinding;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Returns Success if animal is sick.")]
public class AnimalIsSick : BasicConditionalTask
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
        return animal.disease != HumanDiseaseType.None ? TaskStatus.Success : TaskStatus.Failure;
    }
}
