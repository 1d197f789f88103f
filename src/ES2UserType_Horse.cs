/*
 * Saves and loads a horse's owner, its occupied stand position, its stand time and two random
 * material indices after the animal fields. The stand position is kept as the owning entity's id
 * plus its index in occupiePositions. On load, the slot is marked as occupied by the horse again.
 */
using System;
using UnityEngine;

public class ES2UserType_Horse : ES2UserType_Animal
{
    public override void Write(object obj, ES2Writer writer)
    {
        base.Write(obj, writer);

        Horse horse = (Horse)obj;
        writer.Write(horse.owner != null ? horse.owner.EntityId : 0);
        writer.Write(horse.standPosition != null && horse.standPosition.entity != null ? horse.standPosition.entity.EntityId : 0);
        writer.Write(horse.standPosition != null && horse.standPosition.entity != null ? Array.IndexOf(horse.standPosition.entity.occupiePositions, horse.standPosition) : 0);
        writer.Write(horse.standTime);
        writer.Write(horse.rndMatIdx1);
        writer.Write(horse.rndMatIdx2);
        // scale is the same for all horses
    }

    public override void Read(ES2Reader reader, object data)
    {
        base.Read(reader, data);

        Horse horse = (Horse)data;
        int ownerID = reader.Read<int>();
        // The owner is cleared first, so a zero or unknown id leaves the horse without one; a
        // found creature is cast to Human.
        horse.owner = null;
        if (ownerID != 0)
        {
            Creature horseOwner = LoadSaveManager.GetLoadedCreature(ownerID);
            if (horseOwner != null)
            {
                horse.owner = (Human)horseOwner;
            }
        }
        int entityId = reader.Read<int>();
        int posIndex = reader.Read<int>();
        if (entityId != 0)
        {
            // With no saved entity, the current stand position is kept. Otherwise it is cleared,
            // unless the entity still has a slot at that index.
            GameEntity entity = GameManager.GetEntityByEntityId(entityId);
            horse.standPosition = null;
            if (entity != null && posIndex >= 0 && entity.occupiePositions.Length > posIndex)
            {
                horse.standPosition = entity.occupiePositions[posIndex];
                horse.standPosition.OccupiedByEntity = horse;
            }
        }

        horse.standTime = reader.Read<float>();
        horse.rndMatIdx1 = reader.Read<int>();
        horse.rndMatIdx2 = reader.Read<int>();
        // Loaded horses get unit scale rather than a stored value.
        horse.CachedTransform.localScale = Vector3.one;
    }

    public override object Read(ES2Reader reader)
    {
        Horse horse = ES2Type.GetOrCreate<Horse>();
        Read(reader, horse);
        return horse;
    }
}
