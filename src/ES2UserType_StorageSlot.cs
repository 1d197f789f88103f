/*
 * Saves a StorageSlot as the base GameResource record followed by its slot type and position
 * index. On load it builds a new slot from the base record's entity type and the slot type.
 */
using UnityEngine;

public class ES2UserType_StorageSlot : ES2UserType_GameResource
{
    public ES2UserType_StorageSlot()
        : base() {}

    public override void Write(object obj, ES2Writer writer)
    {
        base.Write(obj, writer);

        StorageSlot storageSlot = (StorageSlot)obj;

        writer.Write<SlotType>(storageSlot.slotType);
        writer.Write<int>(storageSlot.PositionIndex);
    }
    
    public override object Read(ES2Reader reader)
    {
        GameResource gameResource = (GameResource)base.Read(reader);
        
        StorageSlot storageSlot = new StorageSlot(gameResource.ResourceType.entityType, reader.Read<SlotType>());
        // The amount exists only in the base record, since Write stores it just once.
        storageSlot.Amount = gameResource.Amount;
        storageSlot.PositionIndex = reader.Read<int>();

        return storageSlot;
    }
}
