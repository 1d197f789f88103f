/*
 * Reads one save slot of a creature into a shared variable, and the variable's type picks the
 * conversion: an entity found by stored id, a bool, a Vector3 or an int. An unset slot fails the
 * task.
 */
using UnityEngine;
using System;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Get the save slot of a creature")]
public class CreatureGetSaveSlot : BasicActionTask
{
    public SharedObject creatureObject;

    public Creature.SaveSlot slot;
    public SharedBool toEntity;

    public SharedVariable result;

    private Creature creature;

    public override void OnStart()
    {
        creature = (Creature)creatureObject.Value;
    }

    public override TaskStatus TaskUpdate()
    {
        // On an unset slot only a bool result is cleared to false, and other result types keep
        // their old value.
        if (creature.IsSaveSlotSet(slot) == false)
        {
            if(result is SharedBool)
                result.SetValue(false);

            return TaskStatus.Failure;
        }

        if (toEntity.Value)
        {
            // The slot holds an entity id, which GameManager turns into the matching entity.
            result.SetValue(GameManager.GetEntityByEntityId(creature.GetSaveSlot<int>(slot)));
            return TaskStatus.Success;
        }
        else if (result is SharedBool)
        {
            // A nonzero stored value gives true and zero gives false, so a stored 3 yields true.
            result.SetValue(System.Convert.ToBoolean(creature.GetSaveSlot<int>(slot)));
            return TaskStatus.Success;
        }
        else if (result is SharedVector3)
        {
            result.SetValue(creature.GetSaveSlot<Vector3>(slot));
            return TaskStatus.Success;
        }
        else
        {
            result.SetValue(Convert.ToInt32(creature.GetSaveSlot<int>(slot)));
            return TaskStatus.Success;
        }
    }
}
