/*
 * Cemetery placement ghost whose Update colours it grant or deny from the unchanged base CanBuild.
 */
using UnityEngine;
using GameUtils;
using PathologicalGames;

public class GhostCemetery : GhostBuilding {
	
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
}
