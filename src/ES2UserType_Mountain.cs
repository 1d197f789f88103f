using UnityEngine;

// <summary>
// Serialize/deserialize a Mountain component using a ES2UserType based class.
// Remember: you only have to create an ES2UserType for components that hold your
// custom settings and don't contain references to other objects in the scene (eg. Transform).
// </summary>
public class ES2UserType_Mountain : ES2UserType_Nature
{
    public ES2UserType_Mountain() : base() { }

    public override void Write(object obj, ES2Writer writer) {
        base.Write(obj, writer);
        Mountain instance = (Mountain)obj;
        // Write your component members below
        writer.Write(instance.mines.Length);
        for (int i = 0; i < instance.mines.Length; i++) {
            writer.Write<MountainMine>(instance.mines[i]);
        }
    }

    public override void Read(ES2Reader reader, object data) {
        base.Read(reader, data);
        Mountain instance = (Mountain)data;
        // Read your component members below in the same order you wrote them!
        int minesLength = reader.Read<int>();
        for (int i = 0; i < minesLength; i++) {
            // Each saved mine is read into the mine already at the same index, so the mountain
            // needs at least minesLength mines before loading.
            reader.Read<MountainMine>(ES2TypeManager.GetES2Type(instance.mines[i].GetType()), instance.mines[i]);
        }
    }

    public override object Read(ES2Reader reader) {
        Mountain instance = ES2Type.GetOrCreate<Mountain>();
        Read(reader, instance);
        return instance;
    }
}
