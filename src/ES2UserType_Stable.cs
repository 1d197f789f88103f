/*
 * Saves and loads a Stable using only the building base serializer, adding no fields. The
 * one-argument Read gets or creates the instance, then fills it.
 */
using System;

public class ES2UserType_Stable : ES2UserType_Building
{
	public ES2UserType_Stable() {}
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
		Stable instance = ES2Type.GetOrCreate<Stable>();
		Read(reader, instance);
		return instance;
	}
}
