/*
 * Passes a GroundObject straight through to the game-entity serializer, adding no fields.
 * Read(reader) supplies the GroundObject instance to fill.
 */
using UnityEngine;

public class ES2UserType_GroundObject : ES2UserType_GameEntity
{
	public ES2UserType_GroundObject()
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
		GroundObject data = ES2Type.GetOrCreate<GroundObject>();
		Read(reader, data);
		return data;
	}
}
