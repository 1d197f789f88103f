/*
 * Corn farm placement ghost that tints itself from the base CanBuild. Its tooltip shows soil
 * quality as groundQuality * 10, e.g. 6 gives 60, inside localized text, with the build tip as the
 * description.
 */
using UnityEngine;
using GameUtils;
using I2.Loc;
using PathologicalGames;

public class GhostCornfarm : GhostBuilding {
	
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
	
	protected override string GetTooltipText()
	{
		return string.Format( ScriptLocalization.Get("menu/buildings/soil_quality") + " " + GetGroundQualityText(), groundQuality * 10f);
	}
	
	protected override string GetTooltipDescText()
	{
		return ScriptLocalization.Get("buildings/messages/build_tip");
	}
}
