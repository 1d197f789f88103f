using UnityEngine;

// <summary>
// Serialize/deserialize a MountainMine component using a ES2UserType based class.
// Remember: you only have to create an ES2UserType for components that hold your
// custom settings and don't contain references to other objects in the scene (eg. Transform).
// </summary>
public class ES2UserType_MountainMine : ES2UserType_Nature
{
    public ES2UserType_MountainMine() : base() { }

    /// <summary>
    /// A mine writes only the shared Nature data and nothing of its own.
    /// </summary>
    public override void Write(object obj, ES2Writer writer) {
        base.Write(obj, writer);
    }

    /// <summary>
    /// Reads back only the shared Nature data written by Write.
    /// </summary>
    public override void Read(ES2Reader reader, object data) {
        base.Read(reader, data);
    }

    public override object Read(ES2Reader reader) {
        MountainMine instance = ES2Type.GetOrCreate<MountainMine>();
        Read(reader, instance);
        return instance;
    }
}
