/*
 * Placement ghost whose build check is inherited unchanged; Update picks grant or deny colours
 * from it.
 */
using UnityEngine;

public class GhostWorkertent : GhostBuilding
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
