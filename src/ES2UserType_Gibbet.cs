using UnityEngine;

// This is used internally by ES2 to manage Gibbet objects. *DO NOT DELETE*
// You can edit the Write and Read methods (e.g. to backup/restore more Gibbet properties) but it's recommended to always make a call to the base ones first.
public class ES2UserType_Gibbet : ES2UserType_Building
{
    public ES2UserType_Gibbet() : base() { }

    /// <summary>
    /// Three execution flags, in the order done, in progress, planned, then the hung human's id;
    /// Read must take them in this order.
    /// </summary>
    public override void Write(object obj, ES2Writer writer)
    {
		base.Write( obj, writer);
		Gibbet instance = (Gibbet)obj;
		writer.Write(instance.executionDone);
		writer.Write(instance.executionInProgress);
		writer.Write(instance.executionPlanned);
		writer.Write(instance.hungHumanId);
    }	
	
    public override void Read(ES2Reader reader, object data)
    {
		base.Read(reader, data);
        Gibbet instance = (Gibbet)data;
		instance.executionDone = reader.Read<bool>();
		instance.executionInProgress = reader.Read<bool>();
		instance.executionPlanned = reader.Read<bool>();
		instance.hungHumanId = reader.Read<int>();
    }
	
    public override object Read(ES2Reader reader)
    {
		Gibbet instance = ES2Type.GetOrCreate<Gibbet>();
		Read(reader, instance);
        return instance;
    }
}
