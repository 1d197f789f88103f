using UnityEngine;

// This is used internally by ES2 to manage Hotel objects. *DO NOT DELETE*
// You can edit the Write and Read methods (e.g. to backup/restore more Hotel properties) but it's recommended to always make a call to the base ones first.
public class ES2UserType_Hotel : ES2UserType_Building
{
    public ES2UserType_Hotel() : base() { }

    public override void Write(object obj, ES2Writer writer)
    {
		base.Write( obj, writer);
		Hotel instance = (Hotel)obj;
		writer.Write(instance.upgradeLVL);
    }	
	
    public override void Read(ES2Reader reader, object data)
    {
		base.Read(reader, data);
        Hotel instance = (Hotel)data;
		// upgradeLVL exists only in files above version 50; older saves keep the instance's
		// current value.
		if (LoadSaveManager.SaveGameGameVersion > 50)
		{
			instance.upgradeLVL = reader.Read<int>();
		}
    }
	
    public override object Read(ES2Reader reader)
    {
		Hotel instance = ES2Type.GetOrCreate<Hotel>();
		Read(reader, instance);
        return instance;
    }
}
