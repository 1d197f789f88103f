/*
 * Saves and loads a Silo. The building base serializer handles the shared fields first, then
 * cropType follows as a CropType value, and Read takes them back in that same order.
 */
using System;

public class ES2UserType_Silo : ES2UserType_Building
{
	public ES2UserType_Silo() {}
	public override void Write(System.Object obj, ES2Writer writer)
	{
		base.Write (obj, writer);
		Silo item = (Silo)obj;
		writer.Write(item.cropType);
	}

	public override void Read(ES2Reader reader, System.Object data)
	{
		base.Read (reader, data);
		Silo item = (Silo)data;
		// Must stay after base.Read, mirroring Write, or the stream is read out of step.
		item.cropType = reader.Read<CropType>();
	}

	public override System.Object Read(ES2Reader reader)
	{
		Silo instance = ES2Type.GetOrCreate<Silo>();
		Read(reader, instance);
		return instance;
	}
}
