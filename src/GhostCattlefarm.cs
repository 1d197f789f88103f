/*
 * Cattle farm placement ghost that tints itself from the base CanBuild. Ground quality is clamped
 * to 3 to 10, and the tooltip shows supplementary feeding as clamp(10 - quality, 2, 10) * 10.
 * Quality 7 gives 30 and quality 10 gives 20, so shown values range from 20 to 70.
 */
using UnityEngine;
using GameUtils;
using I2.Loc;
using PathologicalGames;

public class GhostCattlefarm : GhostBuilding {
	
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
	
	protected override int CalculateGroundQuality()
	{
		return Mathf.Clamp(base.CalculateGroundQuality(), 3, 10);
	}
		
	protected override string GetTooltipText()
	{
		return string.Format( ScriptLocalization.Get("menu/buildings/supplementary_feeding") + " " + GetGroundQualityText(), Mathf.Clamp(10-groundQuality, 2, 10) * 10f);
	}
	
	protected override string GetTooltipDescText()
	{
		return ScriptLocalization.Get("menu/buildings/supplementary_feeding_desc");
	}
}
