/*
 * Saves and loads GroundStraw, which adds no fields of its own. The base serializer does all the
 * work, and Read(reader) supplies the GroundStraw instance to fill.
 */
using UnityEngine;

public class ES2UserType_GroundStraw : ES2UserType_GroundObject
{
	
	public ES2UserType_GroundStraw()
	{		
	}
	
	public override void Write(object obj, ES2Writer writer)
	{
		base.Write(obj, writer);
		
	}

	public override void Read(ES2Reader reader, object c)
	{
		base.Read(reader, c);
		
	}

	public override object Read(ES2Reader reader)
	{
		GroundStraw data = ES2Type.GetOrCreate<GroundStraw>();
		Read(reader, data);
		return data;
	}
}
