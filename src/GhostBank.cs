/*
 * Placement ghost that tints itself from the base CanBuild each frame. It also shows a max-reached
 * tooltip once the town holds maxBuildingsInTown of this type; a limit of -1 skips that check.
 */
using UnityEngine;
using GameUtils;
using I2.Loc;
using PathologicalGames;

public class GhostBank : GhostBuilding {
	
	protected override bool CanBuild()
	{
		return base.CanBuild();
	}
	
	protected virtual bool CanStart_Build()
	{
		if (!CanBuild())
			return false;

		return true;
	}
	
	protected override void Update() {
		
		base.Update ();
		if(CanBuild())
			ToGrantColors();
		else
			ToDenyColors();
	}
	
	protected override void CheckTooltip()
	{
		if(BuildingType.maxBuildingsInTown != -1 && GameBuildings.CountBuildingTypeInTown(BuildingType.entityType, insideCity.EntityId, false) >= BuildingType.maxBuildingsInTown)
		{
			GameTooltip.Show(gameObject, GetTooltipText(), string.Empty);
		}
	}
	
	protected override string GetTooltipText()
	{	
		return ScriptLocalization.Get("menu/buildings/max_reached");
	}
}
