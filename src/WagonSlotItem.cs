/*
 * One cargo slot of a transport wagon in the unit panel. It draws its StorageSlot, shows a
 * tooltip, and can unload the whole stack onto the ground near the wagon, after which UnitProfile
 * rescans ground stacks at once.
 */
using System;
using UnityEngine;

public class WagonSlotItem : WoodenSlotItem
{
    public int slotIdx;
    public TransportWagon wagon;
    public StorageSlot slot;

    public void Render()
    {
        if (slot == null)
        {
            RenderBlankWood();
        }
        else
        {
            RenderSprite(IconSprite, slot.ResourceType.SpriteIcon);
            amountBackground.SetActive(true);
            glassBackground.SetActive(false);
            AmountSlider.gameObject.SetActive(false);

            amountLabel.cachedGameObject.SetActive(true);
            cargoBox.SetActive(true);

            amountLabel.text = slot.Amount.ToString();
            // The slider is hidden but its value is still set to the amount over 50, so 25 gives
            // 0.5.
            AmountSlider.value = slot.Amount / 50f;
        }
    }

    public void DropOnGround()
    {
        if (slot == null)
            return;

        // Random point within 4 units of the wagon, with its height fixed at 10.
        Vector3 p = UnityEngine.Random.insideUnitSphere * 4f + wagon.CachedTransform.position;
        p.y = 10f;

        // Stays 0 when no hall territory contains the point; if several halls contain it, the last
        // match in the loop wins.
        int hallId = 0;
        for (int i = 0; i < GameBuildings.halls.Count; i++)
        {
            if (GameBuildings.halls[i].PointInTerritory(p))
            {
                hallId = GameBuildings.halls[i].EntityId;
            }
        }

        GroundResources.Add(slot.ResourceType.entityType, hallId, slot.Amount, slot.ResourceType.defaultSlotType, p, 0, true);
        wagon.TakeResource(slot.ResourceType.entityType, slot.Amount);

        // Forced so that the new stack appears without waiting out the 2-second scan throttle.
        UnitProfile.Instance.CheckGroundStacks(true);
    }

    public void Hide(bool hide = true)
    {
        gameObject.SetActive(!hide);
    }

    private void OnTooltip(bool show)
    {
        if (slot == null)
            return;

        if (show)
        {
            GameTooltip.Show(gameObject, slot.ResourceType.TranslatedName, string.Empty);
        }
        else
        {
            GameTooltip.Hide();
        }
    }
}
