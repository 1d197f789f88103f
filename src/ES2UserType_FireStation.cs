using UnityEngine;

// This is used internally by ES2 to manage FireStation objects. *DO NOT DELETE*
// You can edit the Write and Read methods (e.g. to backup/restore more FireStation properties) but it's recommended to always make a call to the base ones first.
public class ES2UserType_FireStation : ES2UserType_Building
{
    public ES2UserType_FireStation() : base() { }

    /// <summary>
    /// Cart id, then axis and wagon transforms follow the Building data; Read has no version check,
    /// so every file must contain them.
    /// </summary>
    public override void Write(object obj, ES2Writer writer)
    {
		base.Write( obj, writer);
		FireStation instance = (FireStation)obj;
		writer.Write(instance.cartId);
		writer.Write(instance.CartAxisPosition);
		writer.Write(instance.CartAxisRotation);
		writer.Write(instance.CartWagonPosition);
		writer.Write(instance.CartWagonRotation);
    }	
	
    public override void Read(ES2Reader reader, object data)
    {
		base.Read(reader, data);
        FireStation instance = (FireStation)data;
		instance.cartId = reader.Read<int>();
		instance.CartAxisPosition = reader.Read<Vector3>();
		instance.CartAxisRotation = reader.Read<Quaternion>();
		instance.CartWagonPosition = reader.Read<Vector3>();
		instance.CartWagonRotation = reader.Read<Quaternion>();
    }
	
    public override object Read(ES2Reader reader)
    {
		FireStation instance = ES2Type.GetOrCreate<FireStation>();
		Read(reader, instance);
        return instance;
    }
}
