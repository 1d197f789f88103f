using UnityEngine;

/// <summary>
/// Adds nothing beyond the animal data.
/// </summary>
public class ES2UserType_FarmAnimal : ES2UserType_Animal
{
    public override void Write(object obj, ES2Writer writer)
    {
        base.Write(obj, writer);

    }

    public override void Read(ES2Reader reader, object data)
    {
        base.Read(reader, data);
    }

    public override object Read(ES2Reader reader)
    {
        FarmAnimal animal = ES2Type.GetOrCreate<FarmAnimal>();
        Read(reader, animal);
        return animal;
    }
}
