using UnityEngine;

// This is used internally by ES2 to manage Cottage objects. *DO NOT DELETE*
// You can edit the Write and Read methods (e.g. to backup/restore more Cottage properties) but it's recommended to always make a call to the base ones first.
public class ES2UserType_CountryHouse : ES2UserType_Building
{
    public ES2UserType_CountryHouse() : base() { }

    public override void Write(object obj, ES2Writer writer)
    {
		base.Write( obj, writer);
    }	
	
    public override void Read(ES2Reader reader, object data)
    {
		base.Read(reader, data);
    }
	
    /// <summary>
    /// Although the serializer is named CountryHouse, it creates or fetches a Cottage; only the
    /// Building fields are stored.
    /// </summary>
    public override object Read(ES2Reader reader)
    {
		Cottage instance = ES2Type.GetOrCreate<Cottage>();
		Read(reader, instance);
        return instance;
    }
}
