/*
 * Nature entity type whose display name is the localisation lookup of its name file.
 */
using I2.Loc;
using UnityEngine;

[System.Serializable]
public class NatureType : GameEntityType
{
	public GameLocalisation nameLocFile;

	public string TranslatedName
	{
		get
		{
			return ScriptLocalization.Get(nameLocFile.ToString ());
		}
	}
}
