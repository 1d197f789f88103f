/*
 * Saves and loads a Warehouse's blacklist and split list after the base building fields. Each list
 * is written as a count followed by its entries. On read, the split list is present only in saves
 * whose game version is above 46.
 */
using System;
using System.Collections.Generic;

public class ES2UserType_Warehouse : ES2UserType_Building
{
	public ES2UserType_Warehouse() {}
	public override void Write(System.Object obj, ES2Writer writer)
	{
		base.Write (obj, writer);
		Warehouse item = (Warehouse)obj;
		writer.Write(item.blackList.Count);
		for (int i = 0; i < item.blackList.Count; i++)
		{
			writer.Write(item.blackList[i]);
		}
		writer.Write(item.splitList.Count);
        foreach (KeyValuePair<EntityType, int> pair in item.splitList)
        {
            writer.Write(pair.Key);
            writer.Write(pair.Value);
        }
    }

	public override void Read(ES2Reader reader, System.Object data)
	{
		base.Read (reader, data);
		Warehouse item = (Warehouse)data;
		// The blacklist is cleared before loading so saved entries replace, rather than add to,
		// what the instance already holds.
		item.blackList.Clear();
		int count = reader.Read<int>();
		for (int i = 0; i < count; i++)
		{
			item.AddToBlackList(reader.Read<EntityType>());
		}
		// Saves at version 46 or lower have no split data in the stream, so reading it there would
		// go out of step. In that case splitList keeps whatever it held.
		if (LoadSaveManager.SaveGameGameVersion > 46)
        {
			item.splitList.Clear();
			count = reader.Read<int>();
			for (int i = 0; i < count; i++)
			{
                var key = reader.Read<EntityType>();
                var value = reader.Read<int>();
                // The split list is cleared first, so each saved key/value pair is re-added into
                // an empty list.
                item.splitList.Add(key, value);
			}
		}
	}

	public override System.Object Read(ES2Reader reader)
	{
		Warehouse instance = ES2Type.GetOrCreate<Warehouse>();
		Read(reader, instance);
		return instance;
	}
}
