/*
 * Saves and loads a Toilet using only the building base serializer, adding no fields. The
 * one-argument Read gets or creates the instance, then fills it.
 */
using System;

public class ES2UserType_Toilet : ES2UserType_Building
{
	public ES2UserType_Toilet() {}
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
		Toilet instance = ES2Type.GetOrCreate<Toilet>();
		Read(reader, instance);
		return instance;
	}
}
