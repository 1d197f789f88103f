/*
 * Saves and loads a SmallMinecopper using only the mine-building base serializer, adding no fields
 * of its own. The one-argument Read gets or creates the instance, then fills it in place.
 */
using System;

public class ES2UserType_SmallMinecopper : ES2UserType_MineBuilding
{
	public ES2UserType_SmallMinecopper() {}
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
		SmallMinecopper instance = ES2Type.GetOrCreate<SmallMinecopper>();
		Read(reader, instance);
		return instance;
	}
}
