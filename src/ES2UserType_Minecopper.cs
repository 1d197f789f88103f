using UnityEngine;

// This is used internally by ES2 to manage Minecopper objects. *DO NOT DELETE*
// You can edit the Write and Read methods (e.g. to backup/restore more Minecopper properties) but it's recommended to always make a call to the base ones first.
public class ES2UserType_Minecopper : ES2UserType_MineBuilding
{
    public ES2UserType_Minecopper() : base() { }

    public override void Write(object obj, ES2Writer writer)
    {
		base.Write( obj, writer);
    }	
	
    public override void Read(ES2Reader reader, object data)
    {
		base.Read(reader, data);
    }
	
    /// <summary>
    /// Creates or fetches a Minecopper and fills it through the MineBuilding reader, which adds the
    /// linked mine id to the Building data.
    /// </summary>
    public override object Read(ES2Reader reader)
    {
		Minecopper instance = ES2Type.GetOrCreate<Minecopper>();
		Read(reader, instance);
        return instance;
    }
}
