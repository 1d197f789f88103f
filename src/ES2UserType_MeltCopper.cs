using UnityEngine;

// This is used internally by ES2 to manage MeltCopper objects. *DO NOT DELETE*
// You can edit the Write and Read methods (e.g. to backup/restore more MeltCopper properties) but it's recommended to always make a call to the base ones first.
public class ES2UserType_MeltCopper : ES2UserType_Building
{
    public ES2UserType_MeltCopper() : base() { }

    public override void Write(object obj, ES2Writer writer)
    {
		base.Write( obj, writer);
    }	
	
    public override void Read(ES2Reader reader, object data)
    {
		base.Read(reader, data);
    }
	
    /// <summary>
    /// Creates or fetches a MeltCopper and fills it through the Building reader; nothing
    /// MeltCopper-specific is stored, so the layout equals Building's.
    /// </summary>
    public override object Read(ES2Reader reader)
    {
		MeltCopper instance = ES2Type.GetOrCreate<MeltCopper>();
		Read(reader, instance);
        return instance;
    }
}
