using UnityEngine;
using I2.Loc;
using PathologicalGames;

public class Forester : Building {
	/// <summary>
	/// Always reports a non-empty work area.
	/// </summary>
	public override bool WorkAreaEmpty()
	{
		return false;
	}
}
