/*
 * Action that stores a bool into the creature's chosen save slot as an int, 1 for true and 0 for
 * false via Convert.ToInt32, and then succeeds.
 */
using System;


using BehaviorDesigner.Runtime;

using BehaviorDesigner.Runtime.Tasks;

using UnityEngine;

[TaskCategory("HoW")]

[TaskDescription("Set the save slot of a creature with a bool")]

public class CreatureSaveBoolToSlot : BasicActionTask
{

	public SharedObject creatureObject;

	public Creature.SaveSlot slot;

	public SharedBool toSave;

	private Creature creature;

	public override void OnStart()
	{
		this.creature = (Creature)this.creatureObject.Value;
	}

	public override TaskStatus TaskUpdate()
	{
		this.creature.SetSaveSlot<int>(this.slot, Convert.ToInt32(this.toSave.Value));
		return TaskStatus.Success;
	}
}
