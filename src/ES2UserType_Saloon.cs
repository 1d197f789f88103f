/*
 * Saves and loads a Saloon using only the building base serializer, adding no fields of its own.
 * The one-argument Read gets or creates the instance, then fills it.
 */
using System;

public class ES2UserType_Saloon : ES2UserType_Building
{
	public ES2UserType_Saloon() {}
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
		Saloon instance = ES2Type.GetOrCreate<Saloon>();
		Read(reader, instance);
		return instance;
	}
}
