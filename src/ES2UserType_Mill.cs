using UnityEngine;

// This is used internally by ES2 to manage Mill objects. *DO NOT DELETE*
// You can edit the Write and Read methods (e.g. to backup/restore more Mill properties) but it's recommended to always make a call to the base ones first.
public class ES2UserType_Mill : ES2UserType_Building
{
    public ES2UserType_Mill() : base() { }

    public override void Write(object obj, ES2Writer writer)
    {
		base.Write( obj, writer);
    }	
	
    public override void Read(ES2Reader reader, object data)
    {
		base.Read(reader, data);
    }
	
    /// <summary>
    /// Creates or fetches a Mill and fills it through the Building reader; nothing Mill-specific is
    /// stored, so the layout equals Building's.
    /// </summary>
    public override object Read(ES2Reader reader)
    {
		Mill instance = ES2Type.GetOrCreate<Mill>();
		Read(reader, instance);
        return instance;
    }
}
