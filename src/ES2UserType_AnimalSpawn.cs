/*
 * Serializes an AnimalSpawn as four values: entity type, animal position, animal rotation and
 * start position.
 */
using UnityEngine;

public class ES2UserType_AnimalSpawn : ES2Type
{
    public ES2UserType_AnimalSpawn() : base(typeof(AnimalSpawn))
    {

    }

    public override void Write(object obj, ES2Writer writer)
    {
        AnimalSpawn animalSpawn = (AnimalSpawn)obj;
        writer.Write(animalSpawn.entityType);
        writer.Write(animalSpawn.animalPosition);
        writer.Write(animalSpawn.animalRotation);
        writer.Write(animalSpawn.startPosition);
    }

    public override object Read(ES2Reader reader)
    {
        // Read builds a fresh instance and must take the values in the same order Write emits
        // them.
        AnimalSpawn animalSpawn = new AnimalSpawn();
        animalSpawn.entityType = reader.Read<EntityType>();
        animalSpawn.animalPosition = reader.Read<Vector3>();
        animalSpawn.animalRotation = reader.Read<Quaternion>();
        animalSpawn.startPosition = reader.Read<Vector3>();

        return animalSpawn;
    }

}
