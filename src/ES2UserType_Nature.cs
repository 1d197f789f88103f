using UnityEngine;

// <summary>
// Serialize/deserialize a Nature component using a ES2UserType based class.
// Remember: you only have to create an ES2UserType for components that hold your
// custom settings and don't contain references to other objects in the scene (eg. Transform).
// </summary>
public class ES2UserType_Nature : ES2UserType_GameEntity
{
    public ES2UserType_Nature() : base() { }

    /// <summary>
    /// Nature adds no fields of its own; it only passes through the GameEntity data.
    /// </summary>
    public override void Write(object obj, ES2Writer writer) {
        base.Write(obj, writer);
    }

    public override void Read(ES2Reader reader, object data) {
        base.Read(reader, data);
    }

    public override object Read(ES2Reader reader) {
        Nature instance = ES2Type.GetOrCreate<Nature>();
        Read(reader, instance);
        return instance;
    }
}
