/*
 * Saves a GameEntity as id, type, flags, template index, border points and per-position occupancy
 * flags, followed by optional occupier data. Read either creates the entity or fills an existing
 * one through the two-argument overload, consuming values in the same order as Write.
 */
using System;
using UnityEngine;

public class ES2UserType_GameEntity : ES2Type
{
	public ES2UserType_GameEntity() : base(typeof(GameEntity))
	{
	}

	public override void Write(object obj, ES2Writer writer)
	{
		GameEntity ge = (GameEntity)obj;
		writer.Write<int>(ge.EntityId);
		writer.Write<EntityType>(ge.entityType);
		writer.Write<bool>(ge.used);
		writer.Write<int>(ge.templateIndex);
		writer.Write<Vector2>(ge.BorderPoints);
		writer.Write<int>(ge.occupiePositions.Length);
		OccupiePosition[] occupiePositions = ge.occupiePositions;
		for (int i = 0; i < occupiePositions.Length; i++)
		{
			OccupiePosition position = occupiePositions[i];
			// For each position, its index in the array is stored along with three flags, so Read
			// can match the flags to a position by index.
			writer.Write<int>(Array.IndexOf<OccupiePosition>(ge.occupiePositions, position));
			writer.Write<bool>(position.isInside);
			writer.Write<bool>(position.Occupied);
			writer.Write<bool>(position.onPoint);
		}
		// A presence flag comes before the optional occupier, so Read knows whether one more value
		// follows.
		writer.Write<bool>(ge.occupiedFrom != null);
		if (ge.occupiedFrom != null)
		{
			writer.Write<OccupiedGameEntity>(ge.occupiedFrom);
		}
	}

	public override object Read(ES2Reader reader)
	{
		// GetOrCreate supplies the instance, and the overload below fills it.
		GameEntity ge = ES2Type.GetOrCreate<GameEntity>();
		this.Read(reader, ge);
		return ge;
	}

	public override void Read(ES2Reader reader, object c)
	{
		GameEntity ge = (GameEntity)c;
		ge.EntityId = reader.Read<int>();
		ge.entityType = reader.Read<EntityType>();
		ge.used = reader.Read<bool>();
		ge.templateIndex = reader.Read<int>();
		ge.BorderPoints = reader.ReadArray<Vector2>();
		// A missing border array becomes an empty one, so later code sees an array rather than
		// null.
		if (ge.BorderPoints == null)
		{
			ge.BorderPoints = new Vector2[0];
		}
		int positionAmount = reader.Read<int>();
		for (int i = 0; i < positionAmount; i++)
		{
			int positionIndex = reader.Read<int>();
			bool isInside = reader.Read<bool>();
			bool posOccupied = reader.Read<bool>();
			bool onPoint = reader.Read<bool>();
			// All four values are read even when the stored index exceeds the current
			// occupiePositions array, which keeps the reader aligned. Flags for such positions are
			// dropped.
			if (positionIndex < ge.occupiePositions.Length)
			{
				ge.occupiePositions[positionIndex].isInside = isInside;
				ge.occupiePositions[positionIndex].Occupied = posOccupied;
				ge.occupiePositions[positionIndex].onPoint = onPoint;
			}
		}
		bool isOccupied = reader.Read<bool>();
		if (isOccupied)
		{
			ge.occupiedFrom = reader.Read<OccupiedGameEntity>();
		}
		else
		{
			ge.occupiedFrom = null;
		}
		// Marks the entity as filled from a save.
		ge.loaded = true;
	}
}
