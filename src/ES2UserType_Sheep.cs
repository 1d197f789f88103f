/// <summary>
/// Saves a Sheep as its FarmAnimal data followed by one float, shaveTimer, which Read consumes
/// after base.Read. The one-argument Read gets the instance from ES2Type.GetOrCreate.
/// </summary>
public class ES2UserType_Sheep : ES2UserType_FarmAnimal
{
    public override void Write(object obj, ES2Writer writer)
    {
        base.Write(obj, writer);
        var sheep = (Sheep)obj;
        writer.Write(sheep.shaveTimer);
    }

    public override void Read(ES2Reader reader, object data)
    {
        base.Read(reader, data);
        var sheep = (Sheep)data;
        sheep.shaveTimer = reader.Read<float>();
    }

    public override object Read(ES2Reader reader)
    {
        var sheep = ES2Type.GetOrCreate<Sheep>();
        Read(reader, sheep);
        return sheep;
    }
}
