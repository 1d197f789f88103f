/*
 * ES2 serializer for AnimalFarm: the farm data goes through the base serializer first, then the
 * current animal count as an int. Read must consume the values in the same order Write emits them.
 */
using UnityEngine;

public class ES2UserType_AnimalFarm : ES2UserType_Farm
{
    public override void Write(object obj, ES2Writer writer)
    {
        base.Write(obj, writer);

         AnimalFarm anmialFarm = (AnimalFarm)obj;
        writer.Write(anmialFarm.currentAnimals);

    }


    public override void Read(ES2Reader reader, object data)
    {
        base.Read(reader,data);

        AnimalFarm animalFarm = (AnimalFarm)data;
        animalFarm.currentAnimals = reader.Read<int>();

    }

    public override object Read(ES2Reader reader)
    {
        AnimalFarm animalFarm = ES2Type.GetOrCreate<AnimalFarm>();
        Read(reader, animalFarm);
        return animalFarm;
    }
}
