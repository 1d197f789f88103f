/*
 * Tipi that, after taking damage, tells its linked IndianCampfire who attacked. The linked entity
 * must be an IndianCampfire.
 */
using UnityEngine;

public class Tipi : Building
{
    public override void Hit(Human from, int dmg, bool withFire = false)
    {
        base.Hit(from, dmg, withFire);
        GameEntity gameEntity = GameObjects.FindObjectById(linkedMainBuildingEntityId);
        if (gameEntity != null)
        {
            ((IndianCampfire)gameEntity).BuildingAttackedBy(from);
        }
    }
}
