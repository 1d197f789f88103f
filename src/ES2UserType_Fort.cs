using UnityEngine;

// This is used internally by ES2 to manage Fort objects. *DO NOT DELETE*
// You can edit the Write and Read methods (e.g. to backup/restore more Fort properties) but it's recommended to always make a call to the base ones first.
public class ES2UserType_Fort : ES2UserType_Building
{
    public ES2UserType_Fort() : base() { }

    public override void Write(object obj, ES2Writer writer)
    {
		base.Write( obj, writer);
    }	
	
    public override void Read(ES2Reader reader, object data)
    {
		base.Read(reader, data);
    }
	
    /// <summary>
    /// Creates or fetches a Fort and fills it through the Building reader; nothing Fort-specific is
    /// stored, so the layout equals Building's.
    /// </summary>
    public override object Read(ES2Reader reader)
    {
		Fort instance = ES2Type.GetOrCreate<Fort>();
		Read(reader, instance);
        return instance;
    }
}
