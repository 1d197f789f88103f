using UnityEngine;

// This is used internally by ES2 to manage Mineiron objects. *DO NOT DELETE*
// You can edit the Write and Read methods (e.g. to backup/restore more Mineiron properties) but it's recommended to always make a call to the base ones first.
public class ES2UserType_Mineiron : ES2UserType_MineBuilding
{
    public ES2UserType_Mineiron() : base() { }

    public override void Write(object obj, ES2Writer writer)
    {
		base.Write( obj, writer);
    }	
	
    public override void Read(ES2Reader reader, object data)
    {
		base.Read(reader, data);
    }
	
    /// <summary>
    /// Creates or fetches a Mineiron and fills it through the MineBuilding reader, which adds the
    /// linked mine id to the Building data.
    /// </summary>
    public override object Read(ES2Reader reader)
    {
		Mineiron instance = ES2Type.GetOrCreate<Mineiron>();
		Read(reader, instance);
        return instance;
    }
}
