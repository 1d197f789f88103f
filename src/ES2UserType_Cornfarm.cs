using UnityEngine;

// This is used internally by ES2 to manage Cornfarm objects. *DO NOT DELETE*
// You can edit the Write and Read methods (e.g. to backup/restore more Cornfarm properties) but it's recommended to always make a call to the base ones first.
public class ES2UserType_Cornfarm : ES2UserType_Building
{
    public ES2UserType_Cornfarm() : base() { }

    public override void Write(object obj, ES2Writer writer)
    {
		base.Write( obj, writer);
    }	
	
    public override void Read(ES2Reader reader, object data)
    {
		base.Read(reader, data);
    }
	
    /// <summary>
    /// Creates or fetches a Cornfarm and fills it through the Building reader; nothing
    /// Cornfarm-specific is stored, so the layout equals Building's.
    /// </summary>
    public override object Read(ES2Reader reader)
    {
		Cornfarm instance = ES2Type.GetOrCreate<Cornfarm>();
		Read(reader, instance);
        return instance;
    }
}
