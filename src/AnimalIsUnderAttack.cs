/*
 * Behavior-tree conditional that succeeds while the shared animal's attackedFrom is set and fails
 * once it is null, checked again on every tick.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;

[TaskCategory("HoW/Animal")]
[TaskDescription("Returns Success if the animal is under attack.")]
public class AnimalIsUnderAttack : BasicConditionalTask
{
    public SharedObject animalObject; 

    private Animal animal;

    public override void OnStart()
    {
        // Resolved on each task start, so the shared variable must already hold an Animal when the
        // task begins.
        animal = (Animal)animalObject.Value;
    }

    public override TaskStatus TaskUpdate()
    {
        return (animal.attackedFrom != null ? TaskStatus.Success : TaskStatus.Failure);
    }

}
