/*
 * Saves and loads a GangCampfire by writing only the party id after the Campfire fields; Read
 * takes it back from the same place in the stream.
 */
using UnityEngine;

public class ES2UserType_GangCampfire : ES2UserType_Campfire
{
	public ES2UserType_GangCampfire()
	{		
	}
	
	public override void Write(object obj, ES2Writer writer)
	{
		base.Write(obj, writer);
		
		GangCampfire data = (GangCampfire)obj;
		writer.Write(data.partyId);
	}

	public override void Read(ES2Reader reader, object c)
	{
		base.Read(reader, c);
		
		GangCampfire data = (GangCampfire)c;
		data.partyId = reader.Read<int>();
	}

	public override object Read(ES2Reader reader)
	{
		GangCampfire data = ES2Type.GetOrCreate<GangCampfire>();
		Read(reader, data);
		return data;
	}
}
