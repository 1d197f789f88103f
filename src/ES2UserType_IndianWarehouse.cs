using UnityEngine;

// This is used internally by ES2 to manage IndianWarehouse objects. *DO NOT DELETE*
// You can edit the Write and Read methods (e.g. to backup/restore more IndianWarehouse properties) but it's recommended to always make a call to the base ones first.
public class ES2UserType_IndianWarehouse : ES2UserType_Warehouse
{
    public ES2UserType_IndianWarehouse() : base() { }

    public override void Write(object obj, ES2Writer writer)
    {
		base.Write( obj, writer);
    }	
	
    public override void Read(ES2Reader reader, object data)
    {
		base.Read(reader, data);
    }
	
    /// <summary>
    /// Creates or fetches an IndianWarehouse and fills it via the Warehouse reader; no extra
    /// fields, so its layout matches Warehouse exactly.
    /// </summary>
    public override object Read(ES2Reader reader)
    {
		IndianWarehouse instance = ES2Type.GetOrCreate<IndianWarehouse>();
		Read(reader, instance);
        return instance;
    }
}
