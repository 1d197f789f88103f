/*
 * Saves and loads an Undertaker's cart state: its id, axis and wagon transforms, an optional
 * loaded resource, and a reference to an occupied position. The reference is stored as an entity
 * id plus an index into that entity's occupiePositions. Read keeps these as raw values in the
 * loadedCart fields and does not resolve them back to objects.
 */
using System;
using UnityEngine;

public class ES2UserType_Undertaker : ES2UserType_Building
{
	public ES2UserType_Undertaker() {}
	public override void Write(System.Object obj, ES2Writer writer)
	{
		base.Write (obj, writer);
		Undertaker item = (Undertaker)obj;
		writer.Write(item.cartId);
		writer.Write(item.CartAxisPosition);
		writer.Write(item.CartAxisRotation);
		writer.Write(item.CartWagonPosition);
		writer.Write(item.CartWagonRotation);
		// A presence flag comes before the resource, so Read knows whether a GameResource value
		// follows.
		writer.Write(item.CartLoadedWith != null);
		if (item.CartLoadedWith != null)
		{
			writer.Write(item.CartLoadedWith);
		}
		// With no occupied position, both the entity id and the index are written as 0. Otherwise,
		// for example, position index 2 on entity 15 writes 15, then 2.
		writer.Write(item.CartOccupiePosition != null ? item.CartOccupiePosition.entity.EntityId : 0);
		writer.Write(item.CartOccupiePosition != null ? Array.IndexOf(item.CartOccupiePosition.entity.occupiePositions, item.CartOccupiePosition) : 0);
	}

	public override void Read(ES2Reader reader, System.Object data)
	{
		base.Read (reader, data);
		Undertaker item = (Undertaker)data;
		item.cartId = reader.Read<int>();
		item.CartAxisPosition = reader.Read<Vector3>();
		item.CartAxisRotation = reader.Read<Quaternion>();
		item.CartWagonPosition = reader.Read<Vector3>();
		item.CartWagonRotation = reader.Read<Quaternion>();
		bool hasResource = reader.Read<bool>();
		if (hasResource) {
			// The resource goes into loadedCartResource, not CartLoadedWith; when the flag is
			// false, that field is left unchanged.
			item.loadedCartResource = reader.Read<GameResource>();
		}
		item.loadedCartOPBuildingId = reader.Read<int>();
		item.loadedCartOPIdx = reader.Read<int>();
	}

	public override System.Object Read(ES2Reader reader)
	{
		Undertaker instance = ES2Type.GetOrCreate<Undertaker>();
		Read(reader, instance);
		return instance;
	}
}
