using UnityEngine;

// <summary>
// Serialize/deserialize a GameTree component using a ES2UserType based class.
// Remember: you only have to create an ES2UserType for components that hold your
// custom settings and don't contain references to other objects in the scene (eg. Transform).
// </summary>
public class ES2UserType_GameTree : ES2UserType_Nature
{
    public ES2UserType_GameTree() : base(){}
	
	public override void Write(object obj, ES2Writer writer)
    {
		base.Write(obj,writer);
		GameTree instance = (GameTree)obj;
        // Write your component members to the file below.
        writer.Write(instance.cut);
        writer.Write(instance.fallen);
        writer.Write(instance.taken);
        writer.Write(instance.fallPosition);
        writer.Write(instance.fallRotation);
    }

    public override void Read(ES2Reader reader, object data)
    {
		base.Read(reader, data);
		GameTree instance = (GameTree)data;
		// Read your component members from the file below in the same order you wrote them!
        instance.cut = reader.Read<bool>();
        instance.fallen = reader.Read<bool>();
        instance.taken = reader.Read<bool>();
        instance.fallPosition = reader.Read<Vector3>();
        instance.fallRotation = reader.Read<Quaternion>();        
    }

    public override object Read(ES2Reader reader) 
	{
		GameTree instance = ES2Type.GetOrCreate<GameTree>();
		Read(reader, instance);
		return instance;
  }
}
