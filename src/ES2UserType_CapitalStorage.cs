using UnityEngine;

// This is used internally by ES2 to manage CapitalStorage objects. *DO NOT DELETE*
// You can edit the Write and Read methods (e.g. to backup/restore more CapitalStorage properties) but it's recommended to always make a call to the base ones first.
public class ES2UserType_CapitalStorage : ES2UserType_Storage
{
    public ES2UserType_CapitalStorage() : base() { }

    public override void Write(object obj, ES2Writer writer)
    {
		base.Write( obj, writer);
    }	
	
    public override void Read(ES2Reader reader, object data)
    {
		base.Read(reader, data);
    }
	
    /// <summary>
    /// Creates or fetches a CapitalStorage and fills it via the Storage reader; it adds no fields,
    /// so its layout matches Storage exactly.
    /// </summary>
    public override object Read(ES2Reader reader)
    {
		CapitalStorage instance = ES2Type.GetOrCreate<CapitalStorage>();
		Read(reader, instance);
        return instance;
    }
}
