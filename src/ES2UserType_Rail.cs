/*
 * Saves and loads a Rail. The building base serializer handles the shared fields first, then the
 * startRail flag follows, and Read takes them back in that same order.
 */
using System;

public class ES2UserType_Rail : ES2UserType_Building
{
	public ES2UserType_Rail() {}
	public override void Write(System.Object obj, ES2Writer writer)
	{
		base.Write (obj, writer);
		Rail item = (Rail)obj;
		writer.Write(item.startRail);
	}

	public override void Read(ES2Reader reader, System.Object data)
	{
		base.Read (reader, data);
		Rail item = (Rail)data;
		item.startRail = reader.Read<System.Boolean>();
	}

	public override System.Object Read(ES2Reader reader)
	{
		Rail instance = ES2Type.GetOrCreate<Rail>();
		// Fills the instance from GetOrCreate in place, so the base fields and startRail land on
		// the same object that is returned.
		Read(reader, instance);
		return instance;
	}
}
