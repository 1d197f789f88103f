/// <summary>
/// Saves a GameParty as its settings plus the EntityId of mainEntity. On load, mainEntity is
/// resolved back through GameManager.GetEntityByEntityId, so that entity must be findable when the
/// party is read and mainEntity must be non-null when saving.
/// </summary>
public class ES2UserType_GameParty : ES2Type
{
	public ES2UserType_GameParty() : base(typeof(GameParty))
	{
	}

	public override void Write(object obj, ES2Writer writer)
	{
		GameParty party = (GameParty)obj;
		writer.Write<string>(party.partyName);
		writer.Write<GamePartyType>(party.type);
		writer.Write<float>(party.Mood);
		writer.Write<int>(party.id);
		writer.Write<int>(party.mainEntity.EntityId);
		writer.Write<float>(party.requestDeniedModifier);
		writer.Write<float>(party.requestGrantedModifier);
		writer.Write<float>(party.requestTimeModifier);
		writer.Write<float>(party.requestMoneyModifier);
		writer.Write<float>(party.requestGoodsModifier);
		writer.Write<float>(party.requestGoodAmountModifier);
		writer.Write<float>(party.lastRequestTime);
		writer.Write<float>(party.tributeMultiplier);
		writer.Write<float>(party.moodReduceValue);
		writer.Write<PartyAttitude>(party.attitude);
	}

	public override object Read(ES2Reader reader)
	{
		// The constructor arguments are evaluated left to right and match the first three written
		// values: name, type and mood. The id is read next in the initializer.
		GameParty party=new GameParty(
		   reader.Read<string>(),
		   reader.Read<GamePartyType>(),
		   reader.Read<float>())
		{
			id = reader.Read<int>()
		};
		int mainEntityId = reader.Read<int>();
		party.mainEntity = GameManager.GetEntityByEntityId(mainEntityId);
		party.requestDeniedModifier = reader.Read<float>();
		party.requestGrantedModifier = reader.Read<float>();
		party.requestTimeModifier = reader.Read<float>();
		party.requestMoneyModifier = reader.Read<float>();
		party.requestGoodsModifier = reader.Read<float>();
		party.requestGoodAmountModifier = reader.Read<float>();
		party.lastRequestTime = reader.Read<float>();
		// Only saves with a game version above 53 hold these three trailing fields. For older
		// saves, they keep whatever the constructor set.
		if (LoadSaveManager.SaveGameGameVersion > 53)
		{
			party.tributeMultiplier = reader.Read<float>();
			party.moodReduceValue = reader.Read<float>();
			party.attitude = reader.Read<PartyAttitude>();
		}
		return party;
	}
}
