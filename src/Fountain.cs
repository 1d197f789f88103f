/*
 * Well with a water counter. IsWaterLeft also posts a localized empty-well message naming the
 * hall's city, limited by a per-entity cooldown of 600, so CheckIssueIcon's calls can raise it.
 */
using UnityEngine;
using I2.Loc;
using PathologicalGames;

public class Fountain : Building {

	public int waterLeft;

	public bool IsWaterLeft()
	{
		if(waterLeft > 0)
			return true;

		if(!GameMessages.OnCooldown("emptyWell" + EntityId.ToString())){
			GameMessages.AddMessage(string.Format(ScriptLocalization.Get("buildings/messages/well_empty"), GetHall().cityName), this, BuildingType.SpriteIcon);
			GameMessages.SetCooldown("emptyWell" + EntityId.ToString(), 600f);
		}
		
		return false;
	}

	protected override void CheckIssueIcon()
	{
		if(issueIcon == null && !IsWaterLeft())
		{
			// The question mark is spawned 3 units above the well and parented to it; once water
			// returns the icon is despawned.
			issueIcon = PoolManager.Pools["Icons"].Spawn("questionmark", CachedTransform.position + CachedTransform.up * 3f, Quaternion.Euler(new Vector3(-90f,0,0)), CachedTransform );
			issueIcon.localScale = UnityEngine.Vector3.one;
		}else if(issueIcon != null && IsWaterLeft()){
			PoolManager.Pools["Icons"].Despawn(issueIcon, string.Empty, true, true);
			issueIcon = null;
		}
	}
	
	public void ReduceWater(int amount = 1)
	{
		// No floor: the counter can go below zero, which IsWaterLeft still treats as empty.
		waterLeft -= amount;
	}
}
