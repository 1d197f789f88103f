/*
 * Action that applies the shared damage to the shared animal on behalf of the shared human, then
 * succeeds in the same tick.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;

[TaskCategory("HoW/Animal")]
[TaskDescription("Hit animal and return success.")]
public class HitAnimal : BasicActionTask
{
    public SharedObject humanObject;
    public SharedObject animalObject;
    public SharedFloat dmg;

    private Animal animal;
    private Human human;

    public override void OnStart()
    {
        animal = (Animal)animalObject.Value;
        human = (Human)humanObject.Value;
    }

    public override TaskStatus TaskUpdate()
    {
        animal.Hit(human, dmg.Value);
        return TaskStatus.Success;
    }
}
