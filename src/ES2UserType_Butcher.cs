using UnityEngine;

// This is used internally by ES2 to manage Butcher objects. *DO NOT DELETE*
// You can edit the Write and Read methods (e.g. to backup/restore more Butcher properties) but it's recommended to always make a call to the base ones first.
public class ES2UserType_Butcher : ES2UserType_Building
{
    public ES2UserType_Butcher() : base() { }

    public override void Write(object obj, ES2Writer writer)
    {
		base.Write( obj, writer);
    }	
	
    public override void Read(ES2Reader reader, object data)
    {
		base.Read(reader, data);
    }
	
    /// <summary>
    /// Creates or fetches a Butcher and fills it through the Building reader; no Butcher-specific
    /// fields are stored, so the layout equals Building's.
    /// </summary>
    public override object Read(ES2Reader reader)
    {
		Butcher instance = ES2Type.GetOrCreate<Butcher>();
		Read(reader, instance);
        return instance;
    }
}
