/*
 * A Warehouse tied to a campfire entity by linkedMainBuildingEntityId. It tells that campfire
 * about completed transfers and about attacks.
 */
using UnityEngine;

public class IndianWarehouse : Warehouse
{
    public override float SpaceAmountForResourceWithoutBlacklist(EntityType type, SlotType slotType)
    {
        // Answers with the base SpaceAmountForResource result for the same arguments.
        return base.SpaceAmountForResource(type, slotType);
    }

    public override void OnTransferHappened()
    {
        GameEntity gameEntity = GameObjects.FindObjectById(linkedMainBuildingEntityId);
        // The linked entity is cast to IndianCampfire, so it must be one; a missing entity is
        // skipped.
        if (gameEntity != null)
        {
            ((IndianCampfire)gameEntity).TradeDone();
        }
    }

    public override void Hit(Human from, int dmg, bool withFire = false)
    {
        // Damage is applied before the campfire is told who attacked.
        base.Hit(from, dmg, withFire);
        GameEntity gameEntity = GameObjects.FindObjectById(linkedMainBuildingEntityId);
        if (gameEntity != null)
        {
            ((IndianCampfire)gameEntity).BuildingAttackedBy(from);
        }
    }
}
