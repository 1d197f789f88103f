using UnityEngine;

// This is used internally by ES2 to manage Doctor objects. *DO NOT DELETE*
// You can edit the Write and Read methods (e.g. to backup/restore more Doctor properties) but it's recommended to always make a call to the base ones first.
public class ES2UserType_Doctor : ES2UserType_Building
{
    public ES2UserType_Doctor() : base() { }

    public override void Write(object obj, ES2Writer writer)
    {
		base.Write( obj, writer);
    }	
	
    public override void Read(ES2Reader reader, object data)
    {
		base.Read(reader, data);
    }
	
    /// <summary>
    /// Creates or fetches a Doctor and fills it through the Building reader; nothing
    /// Doctor-specific is stored, so the layout equals Building's.
    /// </summary>
    public override object Read(ES2Reader reader)
    {
		Doctor instance = ES2Type.GetOrCreate<Doctor>();
		Read(reader, instance);
        return instance;
    }
}
