/*
 * Saves and loads a Sheepfarm using only the animal-farm base serializer, adding no fields. The
 * one-argument Read gets or creates the instance, then fills it.
 */
using System;

public class ES2UserType_Sheepfarm : ES2UserType_AnimalFarm
{
	public ES2UserType_Sheepfarm() {}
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
		Sheepfarm instance = ES2Type.GetOrCreate<Sheepfarm>();
		Read(reader, instance);
		return instance;
	}
}
