using UnityEngine;
using System;


/// <summary>
/// Defines an enviroment that supports two values : free (green) and occupied (red).
/// </summary>
[Serializable]
public class HomeSlot
{
	/// <summary>
	/// Zero marks the slot free; any other value is the occupant's id.
	/// </summary>
	public int humanId;	// Id of character owning this quarter/slot. Value = 0 means slot is empty
	
	public bool IsEmpty
	{
		get {
			if (humanId == 0)
				return true;
			
			return false;
		}
	}	
}
