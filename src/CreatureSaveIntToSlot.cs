/*
 * Action that writes an int into the creature's save slot and succeeds. When entityToSave is
 * bound, that entity's EntityId is stored and toSave is ignored. Otherwise the value of toSave is
 * stored.
 */
using BehaviorDesigner.Runtime;

using BehaviorDesigner.Runtime.Tasks;

using UnityEngine;

[TaskCategory("HoW")]

[TaskDescription("Set the save slot of a creature with a int")]

public class CreatureSaveIntToSlot : BasicActionTask
{

	public SharedObject creatureObject;

	public Creature.SaveSlot slot;

	public SharedInt toSave;

	public SharedObject entityToSave;

	private Creature creature;

	public override void OnStart()
	{
		this.creature = (Creature)this.creatureObject.Value;
	}

	public override TaskStatus TaskUpdate()
	{
		if (!this.entityToSave.IsNone)
		{
			this.creature.SetSaveSlot<int>(this.slot, ((GameEntity)this.entityToSave.Value).EntityId);
			return TaskStatus.Success;
		}
		this.creature.SetSaveSlot<int>(this.slot, this.toSave.Value);
		return TaskStatus.Success;
	}
}
