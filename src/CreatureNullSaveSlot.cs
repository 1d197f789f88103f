/*
 * Clears one save slot on the creature and succeeds. The slot is chosen in the inspector rather
 * than through a shared variable.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Set the save slot of a creature to null")]
public class CreatureNullSaveSlot : BasicActionTask
{
    public SharedObject creatureObject;

    public Creature.SaveSlot slot;

    private Creature creature;

    public override void OnStart()
    {
        creature = (Creature)creatureObject.Value;
    }

    public override TaskStatus TaskUpdate()
    {
        creature.UnSetSaveSlot(slot);

        return TaskStatus.Success;
    }
}
