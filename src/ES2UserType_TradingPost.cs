/*
 * Saves and loads a trading post using only the building base serializer, adding no fields. The
 * one-argument Read gets or creates a Tradingpost instance, then fills it.
 */
using System;

public class ES2UserType_TradingPost : ES2UserType_Building
{
	public ES2UserType_TradingPost() {}
	public override void Write(System.Object obj, ES2Writer writer)
	{
		base.Write (obj, writer);
	}

	public override void Read(ES2Reader reader, System.Object data)
	{
		base.Read (reader, data);
	}

	public override System.Object Read(ES2Reader reader)
	{
		Tradingpost instance = ES2Type.GetOrCreate<Tradingpost>();
		Read(reader, instance);
		return instance;
	}
}
