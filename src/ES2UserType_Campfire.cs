/*
 * Saves and loads a Campfire: the game-entity data comes first through the base serializer, then
 * the dontDecompose flag and the town entity id.
 */
using UnityEngine;

public class ES2UserType_Campfire : ES2UserType_GameEntity
{
	public ES2UserType_Campfire()
	{		
	}
	
	public override void Write(object obj, ES2Writer writer)
	{
		base.Write(obj, writer);
		
		Campfire data = (Campfire)obj;
		writer.Write(data.dontDecompose);
        writer.Write(data.townEntityId);
	}

	public override void Read(ES2Reader reader, object c)
	{
		base.Read(reader, c);
		
		Campfire data = (Campfire)c;
		data.dontDecompose = reader.Read<bool>();
        // Only saves newer than version 36 contain townEntityId, so older saves leave the field at
        // its current value.
        if(LoadSaveManager.SaveGameGameVersion > 36)
            data.townEntityId = reader.Read<int>();
	}

	public override object Read(ES2Reader reader)
	{
		Campfire data = ES2Type.GetOrCreate<Campfire>();
		Read(reader, data);
		return data;
	}
}
