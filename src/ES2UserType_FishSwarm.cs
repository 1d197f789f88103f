using UnityEngine;

// <summary>
// Serialize/deserialize a FishSwarm component using a ES2UserType based class.
// Remember: you only have to create an ES2UserType for components that hold your
// custom settings and don't contain references to other objects in the scene (eg. Transform).
// </summary>
public class ES2UserType_FishSwarm : ES2UserType_Nature
{
    public ES2UserType_FishSwarm() : base(){}
	
	public override void Write(object obj, ES2Writer writer)
    {
		base.Write(obj,writer);
		FishSwarm instance = (FishSwarm)obj;
        // Write your component members to the file below.
        writer.Write(instance.shorePosition);
	}

    public override void Read(ES2Reader reader, object data)
    {
		base.Read(reader, data);
		FishSwarm instance = (FishSwarm)data;
		    // Read your component members from the file below in the same order you wrote them!
        if (LoadSaveManager.SaveGameGameVersion > 21) {
            instance.shorePosition = reader.Read<Vector3>();
        }
    }

    public override object Read(ES2Reader reader) 
	{
		FishSwarm instance = ES2Type.GetOrCreate<FishSwarm>();
		Read(reader, instance);
		return instance;
  }
}
