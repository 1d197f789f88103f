/*
 * Saves and loads GroundPlanks, which adds no fields of its own. The base serializer does all the
 * work, and Read(reader) supplies the GroundPlanks instance to fill.
 */
using UnityEngine;

public class ES2UserType_GroundPlanks : ES2UserType_GroundObject
{
	
	public ES2UserType_GroundPlanks()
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
		GroundPlanks data = ES2Type.GetOrCreate<GroundPlanks>();
		Read(reader, data);
		return data;
	}
}
