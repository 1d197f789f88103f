/*
 * Serializable entity type whose TranslatedName looks up a localised string keyed by nameLocFile's
 * text.
 */
using System;
using I2.Loc;

[Serializable]
public class ObjectType : GameEntityType
{
	public GameLocalisation nameLocFile;

	public string TranslatedName
	{
		get
		{
			return ScriptLocalization.Get(this.nameLocFile.ToString(), false);
		}
	}
}
