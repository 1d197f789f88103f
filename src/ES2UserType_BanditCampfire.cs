/*
 * Saves and loads a BanditCampfire by appending its fields after those that the Campfire
 * serializer writes. Read must take the values in the exact order that Write emits them.
 */
using UnityEngine;

public class ES2UserType_BanditCampfire : ES2UserType_Campfire
{
	public ES2UserType_BanditCampfire()
	{		
	}
	
	public override void Write(object obj, ES2Writer writer)
	{
		base.Write(obj, writer);
		
		BanditCampfire data = (BanditCampfire)obj;
		writer.Write(data.campEventIdx);
		writer.Write(data.hallEntityId);
        writer.Write(data.defendersSpawned);
        writer.Write(data.lastBanditEvent);
        writer.Write(data.lastDefenderEvent);
        writer.Write(data.banditCooldown);
        writer.Write(data.buildAtTime);
	}

	public override void Read(ES2Reader reader, object c)
	{
        base.Read(reader, c);
		
		BanditCampfire data = (BanditCampfire)c;
		data.campEventIdx = reader.Read<int>();
		data.hallEntityId = reader.Read<int>();
        // Saves from version 9 or lower lack defendersSpawned and lastDefenderEvent, so those two
        // fields keep their current values. Such a save reads campEventIdx, hallEntityId,
        // lastBanditEvent, banditCooldown and buildAtTime in that order.
        if (LoadSaveManager.SaveGameGameVersion > 9)
            data.defendersSpawned = reader.Read<int>();
        data.lastBanditEvent = reader.Read<float>();
        if (LoadSaveManager.SaveGameGameVersion > 9)
            data.lastDefenderEvent = reader.Read<float>();
        data.banditCooldown = reader.Read<float>();
        data.buildAtTime = reader.Read<float>();
	}

    public override object Read(ES2Reader reader)
	{
		BanditCampfire data = ES2Type.GetOrCreate<BanditCampfire>();
        Read(reader, data);
		return data;
	}
}
