/*
 * When hit, the tent makes a nearby bandit campfire spawn protection. The campfire is found on the
 * first hit through a sphere overlap of radius 7 on layer 28 and then cached. The cache is cleared
 * on despawn so that a reused tent searches again.
 */
using UnityEngine;
using PathologicalGames;

public class Bandittent : BanditBuilding
{
	BanditCampfire cachedBanditCamp;
    public override void Hit(Human from, int dmg, bool withFire = false)
    {
		base.Hit(from, dmg, withFire);

		if (cachedBanditCamp != null)
		{
			cachedBanditCamp.SpawnProtection();
		}
		else
		{
			
			// Every campfire in range gets SpawnProtection, and the last one found is the one
			// cached.
			var cols =Physics.OverlapSphere(CachedTransform.position, 7, 1<<28);
			foreach (var col in cols)
			{
				var camp = col.gameObject.GetComponent<BanditCampfire>();
				if (camp != null)
				{
					camp.SpawnProtection();
					cachedBanditCamp = camp;
				}
			}
		}
    }

	protected override void OnDespawned()
	{
		cachedBanditCamp = null;
		base.OnDespawned();
	}
}
