using UnityEngine;

// This is used internally by ES2 to manage MineBuilding objects. *DO NOT DELETE*
// You can edit the Write and Read methods (e.g. to backup/restore more MineBuilding properties) but it's recommended to always make a call to the base ones first.
public class ES2UserType_MineBuilding : ES2UserType_Building
{
    public ES2UserType_MineBuilding() : base() { }

    public override void Write(object obj, ES2Writer writer)
    {
		base.Write( obj, writer);
		MineBuilding instance = (MineBuilding)obj;
		// The mine is stored by entity id, with 0 written when no mine is linked.
		writer.Write((!(instance.mine == null)) ? instance.mine.EntityId : 0);
    }	
	
    public override void Read(ES2Reader reader, object data)
    {
		base.Read(reader, data);
        MineBuilding instance = (MineBuilding)data;
		// Only files above version 21 hold the mine id; it is resolved through GameManager and
		// cast to MountainMine.
		if (LoadSaveManager.SaveGameGameVersion > 21)
		{
			instance.mine = (MountainMine)GameManager.GetEntityByEntityId(reader.Read<int>());
		}
    }
	
    public override object Read(ES2Reader reader)
    {
		MineBuilding instance = ES2Type.GetOrCreate<MineBuilding>();
		Read(reader, instance);
        return instance;
    }
}
