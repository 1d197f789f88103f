using UnityEngine;

// <summary>
// Serialize/deserialize a StoneMine component using a ES2UserType based class.
// Remember: you only have to create an ES2UserType for components that hold your
// custom settings and don't contain references to other objects in the scene (eg. Transform).
// </summary>
public class ES2UserType_StoneMine : ES2UserType_Nature
{
    public ES2UserType_StoneMine() : base() { }

    public override void Write(object obj, ES2Writer writer) {
        base.Write(obj, writer);
        StoneMine instance = (StoneMine)obj;
        // Write your component members below
        writer.Write(instance.stonePieces.Length);
        for (int i = 0; i < instance.stonePieces.Length; i++) {
            writer.Write<StonePiece>(instance.stonePieces[i]);
        }
    }

    public override void Read(ES2Reader reader, object data) {
        base.Read(reader, data);
        StoneMine instance = (StoneMine)data;
        // Read your component members below in the same order you wrote them!
        int stonePiecesLength = reader.Read<int>();
        for (int i = 0; i < stonePiecesLength; i++) {
            // Stone pieces are read into existing instances by index, so the saved count must not
            // exceed the array length.
            reader.Read<StonePiece>(ES2TypeManager.GetES2Type(instance.stonePieces[i].GetType()), instance.stonePieces[i]);
        }
    }

    public override object Read(ES2Reader reader) {
        StoneMine instance = ES2Type.GetOrCreate<StoneMine>();
        Read(reader, instance);
        return instance;
    }
}
