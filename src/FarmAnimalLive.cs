/*
 * Action that never finishes and always returns Running. While the animal lives, it lowers the
 * hunger and water attributes on each tick.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;

[TaskCategory("HoW")]
[TaskDescription("Calculate the animal needs")]
public class FarmAnimalLive : BasicActionTask
{
    public SharedObject humanObject;
    private Animal animal;
    private AttributeValue hungerValue;
    private AttributeValue thirstValue;

    public override void OnStart()
    {
        // The variable named humanObject is cast to Animal, so it must hold an Animal.
        animal = (Animal)humanObject.Value;
        hungerValue = animal.GetAttribute("hunger");
        thirstValue = animal.GetAttribute("water");
    }

    public override TaskStatus TaskUpdate()
    {
        // A dead animal keeps the task running but its needs stop changing.
        if (animal.IsDead)
        {
            return TaskStatus.Running;
        }

        // The decrement is per tick, not per second: at 60 ticks per second each value falls by
        // 0.006 per second.
        hungerValue.Value -= 0.0001f;
        thirstValue.Value -= 0.0001f;

        return TaskStatus.Running;
    }
}
