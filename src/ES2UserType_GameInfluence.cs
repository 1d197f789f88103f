/// <summary>
/// Stores a GameInfluence only by its key string. Read returns whatever
/// GameManager.GetInfluenceByKey finds for that key.
/// </summary>
public class ES2UserType_GameInfluence : ES2Type
{
	public ES2UserType_GameInfluence() : base(typeof(GameInfluence))
	{
	}

	public override void Write(object obj, ES2Writer writer)
	{
		GameInfluence influence = (GameInfluence)obj;
		writer.Write<string>(influence.key);
	}

	public override object Read(ES2Reader reader)
	{
		GameInfluence influence = GameManager.GetInfluenceByKey(reader.Read<string>());
		return influence;
	}
}
