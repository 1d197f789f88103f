/*
 * Conditional task that succeeds when the animal's skinned flag is set and fails otherwise. The
 * animal is taken from its shared object on start.
 */
using UnityEngine;
using Pathfinding;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW/Animal")]
[TaskDescription("Returns Success if the animal is skined.")]
public class AnimalIsSkined : BasicConditionalTask
{
    public SharedObject animalObject;

	private Animal animal;

    public override void OnStart()
    {
        this.animal = (Animal)animalObject.Value;
    }

    public override TaskStatus TaskUpdate()
    {
        return this.animal.skinned ? TaskStatus.Success : TaskStatus.Failure;
    }
}
