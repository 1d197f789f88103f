/// <summary>
/// Saves a GamePartyRequest as the party id, message and request time. Saves with a version below
/// 54 hold an older layout, which is read through and discarded, returning null. Newer ones are
/// rebuilt with the party looked up by id.
/// </summary>
public class ES2UserType_GamePartyRequest : ES2Type
{
	public ES2UserType_GamePartyRequest() : base(typeof(GamePartyRequest))
	{
	}

	public override void Write(object obj, ES2Writer writer)
	{
		GamePartyRequest request = (GamePartyRequest)obj;
		writer.Write<int>(request.fromParty.id);
		writer.Write<string>(request.message);
		writer.Write<float>(request.requestedAtTime);
	}

	public override object Read(ES2Reader reader)
	{
		// The older layout's values are consumed in full so the reader stays aligned for whatever
		// follows. The request itself is dropped.
		if (LoadSaveManager.SaveGameGameVersion < 54)
		{
			reader.Read<int>();
			reader.Read<int>();
			reader.Read<float>();
			reader.Read<int>();
			reader.ReadArray<GameResource>();
			return null;
		}
		int partyId = reader.Read<int>();
		string message = reader.Read<string>();
		float requestedAtTime = reader.Read<float>();
		GameParty party = GameParties.GetPartyById(partyId);
		// The constructor takes party, time and message, a different order from the stored one,
		// hence the separate locals.
		GamePartyRequest request = new GamePartyRequest(party, requestedAtTime, message);
		return request;
	}
}
