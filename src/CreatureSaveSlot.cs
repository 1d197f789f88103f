/*
 * Action that writes a shared variable of one of three types into a creature's save slot. Ints and
 * bools are stored as int, with a bool becoming 1 or 0, and Vector3 values are stored as Vector3.
 * Any other variable type writes nothing, yet the task still succeeds.
 */
using System;


using BehaviorDesigner.Runtime;

using BehaviorDesigner.Runtime.Tasks;

using UnityEngine;

[TaskCategory("HoW")]

[TaskDescription("Set the save slot of a creature")]

public class CreatureSaveSlot : BasicActionTask
{

	public SharedObject creatureObject;

	public Creature.SaveSlot slot;

	public SharedVariable toSave;

	private Creature creature;

	public override void OnStart()
	{
		this.creature = (Creature)this.creatureObject.Value;
	}

	public override TaskStatus TaskUpdate()
	{
		if (this.toSave is SharedInt)
		{
			this.creature.SetSaveSlot<int>(this.slot, Convert.ToInt32(this.toSave.GetValue()));
		}
		else if (this.toSave is SharedBool)
		{
			this.creature.SetSaveSlot<int>(this.slot, Convert.ToInt32(this.toSave.GetValue()));
		}
		else if (this.toSave is SharedVector3)
		{
			this.creature.SetSaveSlot<Vector3>(this.slot, (Vector3)this.toSave.GetValue());
		}
		return TaskStatus.Success;
	}
}
