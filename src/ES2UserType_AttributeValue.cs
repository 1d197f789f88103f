/*
 * Saves an AttributeValue as its name, Value and BufferTime, in that order. Reading claims a
 * pooled instance, initialises it from the name and the attribute found under that key, then
 * restores both floats.
 */
using GameUtils.ObjectPool;
using UnityEngine;

public class ES2UserType_AttributeValue : ES2Type
{
	public ES2UserType_AttributeValue() : base(typeof(AttributeValue))
	{
	}

	public override void Write(object obj, ES2Writer writer)
	{
		AttributeValue attrib = (AttributeValue)obj;
		writer.Write<string>(attrib.name);
		writer.Write<float>(attrib.Value);
		writer.Write<float>(attrib.BufferTime);
	}

	public override object Read(ES2Reader reader)
	{
		string name = reader.Read<string>();
		AttributeValue attrib = ListObjectPool<AttributeValue>.Claim().Initialize(name, GameManager.GetAttributeByKey(name));
		attrib.Value = reader.Read<float>();
		attrib.BufferTime = reader.Read<float>();
		return attrib;
	}
}
