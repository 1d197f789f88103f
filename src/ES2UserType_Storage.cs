/*
 * Saves and loads a Storage. After the base building fields, it writes buildStorageSlots, then the
 * slot count, then each StorageSlot. Read consumes them in that order.
 */
using System;

public class ES2UserType_Storage : ES2UserType_Building
{
	public ES2UserType_Storage() {}
	public override void Write(System.Object obj, ES2Writer writer)
	{
		base.Write (obj, writer);
		Storage item = (Storage)obj;
		writer.Write(item.buildStorageSlots);
		// The count prefix tells Read how many slots follow. For example, 3 means three
		// StorageSlot values; 0 means none.
		writer.Write(item.storage.Count);
		foreach (StorageSlot current in item.storage)
		{
			writer.Write(current);
		}
	}

	public override void Read(ES2Reader reader, System.Object data)
	{
		base.Read (reader, data);
		Storage item = (Storage)data;
		item.buildStorageSlots = reader.Read<System.Int32>();
		int count = reader.Read<System.Int32>();
		for (int i = 0; i < count; i++)
		{
			StorageSlot resource = reader.Read<StorageSlot>();
			// Slots go back through AddResource instead of straight into the list, so that
			// method's bookkeeping runs for each loaded slot.
			item.AddResource(null, resource, SlotType.ForStorage, -1);
		}
    }

	public override System.Object Read(ES2Reader reader)
	{
		Storage instance = ES2Type.GetOrCreate<Storage>();
		Read(reader, instance);
		return instance;
	}
}
