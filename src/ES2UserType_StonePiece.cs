using UnityEngine;

// <summary>
// Serialize/deserialize a StonePiece component using a ES2UserType based class.
// Remember: you only have to create an ES2UserType for components that hold your
// custom settings and don't contain references to other objects in the scene (eg. Transform).
// </summary>
public class ES2UserType_StonePiece : ES2UserType_Nature
{
    public ES2UserType_StonePiece() : base() { }

    /// <summary>
    /// A stone piece writes only the shared Nature data.
    /// </summary>
    public override void Write(object obj, ES2Writer writer) {
        base.Write(obj, writer);
    }

    /// <summary>
    /// Reads back only the shared Nature data.
    /// </summary>
    public override void Read(ES2Reader reader, object data) {
        base.Read(reader, data);
    }

    public override object Read(ES2Reader reader) {
        StonePiece instance = ES2Type.GetOrCreate<StonePiece>();
        Read(reader, instance);
        return instance;
    }
}
