/*
 * Saves and loads a Cash pickup. The base serializer writes the ground-object and entity data
 * first, and the amount follows as an int.
 */
using UnityEngine;

public class ES2UserType_Cash : ES2UserType_GroundObject
{
	public ES2UserType_Cash()
	{		
	}
	
	public override void Write(object obj, ES2Writer writer)
	{
		base.Write(obj, writer);
		
		Cash data = (Cash)obj;
		writer.Write(data.amount);
	}

	public override void Read(ES2Reader reader, object c)
	{
		base.Read(reader, c);
		
		Cash data = (Cash)c;
		data.amount = reader.Read<int>();
	}

	public override object Read(ES2Reader reader)
	{
		Cash data = ES2Type.GetOrCreate<Cash>();
		Read(reader, data);
		return data;
	}
}
