/*
 * Saves and loads an IndianCampfire. After the Campfire fields it stores the party id, build time,
 * camp size, last tribe attack time, whether a trade message was sent, and the time of the last
 * trade. Read has no save-version check, so it expects all six values in every save, in this
 * order.
 */
using UnityEngine;

public class ES2UserType_IndianCampfire : ES2UserType_Campfire
{
	public ES2UserType_IndianCampfire ()
	{

	}

	public override void Write (object obj, ES2Writer writer)
	{
		base.Write (obj, writer);

		IndianCampfire data = (IndianCampfire)obj;
		writer.Write (data.partyId);
		writer.Write (data.buildAtTime);
		writer.Write (data.campSize);
		writer.Write (data.lastTribeAttackTime);
		writer.Write (data.tradeMsgSent);
        writer.Write(data.lastTradeDone);
	}

	public override void Read (ES2Reader reader, object c)
	{
		base.Read (reader, c);

		IndianCampfire data = (IndianCampfire)c;
		data.partyId = reader.Read<int> ();
		data.buildAtTime = reader.Read<float> ();
		data.campSize = reader.Read<int> ();
		data.lastTribeAttackTime = reader.Read<float> ();
		data.tradeMsgSent = reader.Read<bool> ();
        data.lastTradeDone = reader.Read<float>();
	}

	public override object Read (ES2Reader reader)
	{
		IndianCampfire data = ES2Type.GetOrCreate<IndianCampfire> ();
		Read (reader, data);
		return data;
	}
}
