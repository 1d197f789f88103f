/*
 * Warehouse that stores a single crop by putting every resource type except the selected crop's
 * entity on its blacklist.
 */
using UnityEngine;

public class Silo : Warehouse
{
    public CropType cropType;

    public override void OnPlaced()
    {
        base.OnPlaced();
        if (!loaded)
        {
            // New silos default to Wheat, which GetCropEntity maps to Grain.
            cropType = CropType.Wheat;
        }
        UpdateSlots();
    }

    public void UpdateSlots()
    {
        blackList.Clear();
        foreach (ResourceType allType in GameResources.GetAllTypes())
        {
            if (allType.entityType != GetCropEntity())
            {
                blackList.Add(allType.entityType);
            }
        }
    }

    public void SetCrop(CropType newCrop)
    {
        // Changing the crop removes this silo's open outgoing transports and resets the transport
        // search flags. The blacklist keeps following the old crop until UpdateSlots runs.
        if (cropType != newCrop)
        {
            GameTransports.RemoveOpenTransportsByFromId(EntityId);
            GameTransports.ResetCanSearch();
        }
        cropType = newCrop;
    }

    public EntityType GetCropEntity()
    {
        if (cropType == CropType.Corn)
        {
            return EntityType.Corn;
        }
        if (cropType == CropType.Potatoes)
        {
            return EntityType.Potato;
        }
        // Any crop other than Corn or Potatoes, Wheat included, maps to Grain.
        return EntityType.Grain;
    }

    public int GetSiloAmount()
    {
        // The stored float amount is truncated to int.
        return (int)GetAmountOfStorageResource(GetCropEntity(), SlotType.ForStorage);
    }
}
