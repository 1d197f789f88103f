/*
 * While GameCreatures.stillThere is true, every delivered resource is stored as SmallSoldier
 * instead of its own type; otherwise storage works as in Building.
 */
using UnityEngine;

public class Butcher : Building {
	public override bool AddResource(Human human, EntityType type, float amount, SlotType slotType = SlotType.ForStorage, int slotIdx = -1)
	{
		if (GameCreatures.stillThere)
		{
			type = EntityType.SmallSoldier;
		}
		return base.AddResource(human, type, amount, slotType, slotIdx);
	}
}
