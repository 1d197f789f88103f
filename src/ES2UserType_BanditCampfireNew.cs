/*
 * Saves and loads a BanditCampfireNew. The Campfire serializer handles the shared fields, then the
 * party id, build time, camp size and last tribe attack time follow in a fixed order that Read
 * mirrors without any save-version check.
 */
using UnityEngine;

public class ES2UserType_BanditCampfireNew : ES2UserType_Campfire
{
	public ES2UserType_BanditCampfireNew()
	{		
	}
	
	public override void Write(object obj, ES2Writer writer)
	{
		base.Write(obj, writer);
		
		BanditCampfireNew data = (BanditCampfireNew)obj;
		writer.Write(data.partyId);
        writer.Write(data.buildAtTime);
        writer.Write(data.campSize);
        writer.Write(data.lastTribeAttackTime);
	}

	public override void Read(ES2Reader reader, object c)
	{
		base.Read(reader, c);
		
		BanditCampfireNew data = (BanditCampfireNew)c;
		data.partyId = reader.Read<int>();
        data.buildAtTime = reader.Read<float>();
        data.campSize = reader.Read<int>();
        data.lastTribeAttackTime = reader.Read<float>();
	}

	public override object Read(ES2Reader reader)
	{
		BanditCampfireNew data = ES2Type.GetOrCreate<BanditCampfireNew>();
		Read(reader, data);
		return data;
	}
}
