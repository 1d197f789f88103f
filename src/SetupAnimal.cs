/*
 * Action that, on awake, stores the Animal component of the tree's object in the shared variable,
 * so other tasks can cast it back to Animal.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;

[TaskCategory("HoW/Animal")]
[TaskDescription("Setup all variables for the animal")]
public class SetupAnimal : BasicActionTask
{
    public SharedObject animal;

    public override void OnAwake()
    {
        animal.Value = GetComponent<Animal>();
    }

    public override TaskStatus TaskUpdate()
    {
        return TaskStatus.Success;
    }
}
