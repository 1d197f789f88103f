/*
 * Placement ghost that keeps the base build check unchanged and tints itself grant or deny from it
 * every frame.
 */
using UnityEngine;

public class GhostStonemanson : GhostBuilding
{
	protected override bool CanBuild () {
		return base.CanBuild();
	}
	
	protected virtual bool CanStart_Build () {
		if ( !CanBuild() ) {
			return false;
		}
		
		return true;
	}

	protected override void Update () {
		base.Update();
		if ( CanBuild() ) {
			ToGrantColors();
		} else {
			ToDenyColors();
		}
	}

}
