using UnityEngine;

// This is used internally by ES2 to manage Fountain objects. *DO NOT DELETE*
// You can edit the Write and Read methods (e.g. to backup/restore more Fountain properties) but it's recommended to always make a call to the base ones first.
public class ES2UserType_Fountain : ES2UserType_Building
{
    public ES2UserType_Fountain() : base() { }

    public override void Write(object obj, ES2Writer writer)
    {
		base.Write( obj, writer);
		Fountain instance = (Fountain)obj;
		// A single int follows the Building data; Read takes it unconditionally, with no version
		// check.
		writer.Write(instance.waterLeft);
    }	
	
    public override void Read(ES2Reader reader, object data)
    {
		base.Read(reader, data);
        Fountain instance = (Fountain)data;
		instance.waterLeft = reader.Read<int>();
    }
	
    public override object Read(ES2Reader reader)
    {
		Fountain instance = ES2Type.GetOrCreate<Fountain>();
		Read(reader, instance);
        return instance;
    }
}
