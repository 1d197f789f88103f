using UnityEngine;

[System.Serializable]
public class ControlKey
{
	/* control key - used to store which keys correlate to which actions in the game */
	public	KeyCode	defaultKey;
	public	KeyCode	currentKey;					// current key
	public	string	saveLocation;				// location of control key in player prefs
	public	string	localisationString;			// lookup string for localisation
}
