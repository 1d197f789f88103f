using UnityEngine;

// This is used internally by ES2 to manage Hunterhut objects. *DO NOT DELETE*
// You can edit the Write and Read methods (e.g. to backup/restore more Hunterhut properties) but it's recommended to always make a call to the base ones first.
public class ES2UserType_Hunterhut : ES2UserType_Building
{
    public ES2UserType_Hunterhut() : base() { }

    public override void Write(object obj, ES2Writer writer)
    {
		base.Write( obj, writer);
    }	
	
    public override void Read(ES2Reader reader, object data)
    {
		base.Read(reader, data);
    }
	
    /// <summary>
    /// Creates or fetches a Hunterhut and fills it through the Building reader; nothing
    /// Hunterhut-specific is stored, so the layout equals Building's.
    /// </summary>
    public override object Read(ES2Reader reader)
    {
		Hunterhut instance = ES2Type.GetOrCreate<Hunterhut>();
		Read(reader, instance);
        return instance;
    }
}
