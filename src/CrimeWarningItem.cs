/*
 * Warning icon that gathers halls for one crime message, keeping a comma-joined string of their
 * city names for the tooltip. Process drops halls whose Crime is 0.4 or less or that are destroyed
 * or despawned, and CanRemoved becomes true once none remain.
 */
using UnityEngine;
using System.Collections.Generic;
using I2.Loc;

public class CrimeWarningItem : WarningItem
{
	protected string cityNames;
	public List<Hall> halls = new List<Hall>();

	public void SetWarning ( Hall forHall )
	{
		halls.Add ( forHall );
		icon.spriteName = "res_icon_sm_crime"; 
		cityNames = GetCityNames();
	}

	public override void Process ()
	{
		// Walks a copy so halls can be removed from the live list during the loop.
		List<Hall> toRemove = new List<Hall> ( halls );
		for ( int i = 0 ; i < toRemove.Count ; i++ )
		{
			if ( toRemove[i].Crime <= 0.4f || toRemove[i].IsDestroyed || toRemove[i].IsDespawned )
			{
				halls.Remove ( toRemove[i] );
			}
		}
	}

	public override bool CanRemoved ()
	{
		if ( halls.Count == 0 )
		{
			return true;
		}
		return false;
	}

	public void AddHall ( Hall forHall )
	{
		halls.Add ( forHall );
		cityNames = GetCityNames();
	}

	string GetCityNames ()
	{
		string temp = string.Empty;
		for ( int i = 0; i < halls.Count ; i++ )
		{
			temp = temp + halls[i].cityName + ",";
		}
		// Each name is followed by a comma and the last comma is trimmed, so cities A and B give
		// "A,B".
		return temp.TrimEnd ( new char[] { ',' } );
	}

	void OnTooltip(bool show)
	{
		if ( show == true ) 
		{
			GameTooltip.Show ( gameObject , string.Format ( ScriptLocalization.Get ( "messages/ingame/crime_nospawn" ) , cityNames ) , string.Empty );
		} 
		else 
		{
			GameTooltip.Hide( false );
		}
	}

	void OnTooltipUpdate ()
	{
		GameTooltip.Show ( gameObject , string.Format ( ScriptLocalization.Get ( "messages/ingame/crime_nospawn" ) , cityNames ) , string.Empty );
	}

	/// <summary>
	/// Empties the halls and names so a reused pooled item starts with none.
	/// </summary>
	void OnDespawned ()
	{
		halls.Clear();
		cityNames = string.Empty;
	}
}
