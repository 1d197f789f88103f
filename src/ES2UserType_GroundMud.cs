/*
 * Saves and loads GroundMud, which adds no fields of its own. The base serializer does all the
 * work, and Read(reader) supplies the GroundMud instance to fill.
 */
using UnityEngine;

public class ES2UserType_GroundMud : ES2UserType_GroundObject
{
	
	public ES2UserType_GroundMud()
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
		GroundMud data = ES2Type.GetOrCreate<GroundMud>();
		Read(reader, data);
		return data;
	}
}
