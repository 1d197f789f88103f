/*
 * Saves and loads an animal's own fields after those of its creature base, in a fixed order that
 * Read must follow exactly. Entity references are stored as ids, with 0 for none, and are looked
 * up again on load.
 */
using System;
using UnityEngine;

public class ES2UserType_Animal : ES2UserType_Creature
{
    public override void Write(object obj, ES2Writer writer)
    {
        base.Write(obj, writer);

        Animal animal = (Animal)obj;
        writer.Write(animal.disease);
        writer.Write(animal.deathTime);
        writer.Write(animal.skinned);
        // A missing reference is written as id 0, so loading can tell an empty link from a real
        // one.
        writer.Write(animal.followTarget != null ? animal.followTarget.EntityId : 0);
        writer.Write(animal.followDistance);
        writer.Write(animal.homeBuilding != null ? animal.homeBuilding.EntityId : 0);
        // A work position is stored as its building's id plus its index in that building's
        // workPositions. The index is 0 when there is no slot, and -1 if the slot is not in the
        // array.
        writer.Write(animal.occupieWorkPosition != null && animal.occupieWorkPosition.entity != null ? animal.occupieWorkPosition.entity.EntityId : 0);
        writer.Write(animal.occupieWorkPosition != null && animal.occupieWorkPosition.entity != null ? Array.IndexOf(animal.occupieWorkPosition.entity.workPositions, animal.occupieWorkPosition) : 0);
    }

    public override void Read(ES2Reader reader, object data)
    {
        base.Read(reader, data);

        Animal animal = (Animal)data;
        animal.disease = reader.Read<HumanDiseaseType>();
        animal.deathTime = reader.Read<float>();
        animal.skinned = reader.Read<bool>();
        int followId = reader.Read<int>();
        animal.followTarget = LoadSaveManager.GetLoadedCreature(followId);
        animal.followDistance = reader.Read<float>();
        // A zero id leaves homeBuilding as it was.
        int homeId = reader.Read<int>();
        if (homeId != 0)
        {
            animal.homeBuilding = GameBuildings.ById(homeId);
        }
        int entityId = reader.Read<int>();
        int posIndex = reader.Read<int>();
        if (entityId != 0)
        {
            // Only a loaded building that still has the slot at that index takes the animal back;
            // the slot is marked as occupied again.
            Building b = GameBuildings.ById(entityId);
            if (b != null && posIndex >= 0 && b.workPositions.Length > posIndex)
            {
                animal.occupieWorkPosition = b.workPositions[posIndex];
                animal.occupieWorkPosition.occupiedBy = animal;
            }
        }
    }

    public override object Read(ES2Reader reader)
    {
        // Gets or creates the Animal instance, then fills it through the overload above.
        Animal animal = ES2Type.GetOrCreate<Animal>();
        Read(reader, animal);
        return animal;
    }
}
