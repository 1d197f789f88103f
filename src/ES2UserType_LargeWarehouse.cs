using UnityEngine;

// This is used internally by ES2 to manage WarehouseBig objects. *DO NOT DELETE*
// You can edit the Write and Read methods (e.g. to backup/restore more WarehouseBig properties) but it's recommended to always make a call to the base ones first.
public class ES2UserType_LargeWarehouse : ES2UserType_Warehouse
{
    public ES2UserType_LargeWarehouse() : base() { }

    public override void Write(object obj, ES2Writer writer)
    {
		base.Write( obj, writer);
    }	
	
    public override void Read(ES2Reader reader, object data)
    {
		base.Read(reader, data);
    }
	
    /// <summary>
    /// Although the serializer is named LargeWarehouse, it creates or fetches a WarehouseBig; the
    /// layout equals Warehouse's.
    /// </summary>
    public override object Read(ES2Reader reader)
    {
		WarehouseBig instance = ES2Type.GetOrCreate<WarehouseBig>();
		Read(reader, instance);
        return instance;
    }
}
