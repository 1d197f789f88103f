/*
 * A clickable resource icon in a picker that, on a timer, updates whether its slot is usable or
 * what it costs. Its mode decides the check: storage pickers enable the slot only when the
 * building holds the resource, transport pickers always enable it, and other modes show a sell or
 * buy trade price. A click hands the resource to sendObject and ends both picker modes.
 */
using UnityEngine;
using PathologicalGames;
using I2.Loc;

public class ResourcePicker : MonoBehaviour
{
    public Building building;

    public ResourcePickerType type;
    public ResourceType resourceType;
    public WoodenSlotItem sendObject;
    public WoodenSlotItem slot;

    /// <summary>
    /// Game time of the last check; status is polled every half unit of game time rather than every
    /// frame.
    /// </summary>
    float timer = 0f;
    
    void Update()
    {
        // && binds before ||, so this skips a storage picker with no building, or any picker not
        // active in the hierarchy.
        if (ResourcePickerType.Storage == type && null == building || false == gameObject.activeInHierarchy)
        {
            return;
        }
        // With timer at 0 and game time at 0.6, 0 + 0.5 < 0.6 passes, and the next check waits
        // until game time exceeds 1.1.
        if (timer + 0.5f < GameManager.GameTimeGone)
        {
            timer = GameManager.GameTimeGone;
            CheckStatus();
        }
    }
    
    public void CheckStatus()
    {
        if (ResourcePickerType.Transport == type)
        {
            CheckTransportStatus();
        }
        else if (ResourcePickerType.Storage == type)
        {
            CheckStorageStatus();
        }
        else
        {
            // Any type other than Transport or Storage counts as trade. Such a picker's
            // slot must be a SalePickerItem, or the cast gives null.
            CheckSaleStatus();
        }
    }
    
    public void CheckSaleStatus()
    {
        // Sell pickers show the sell price; every other trade mode shows the buy price.
        if (ResourcePickerType.Sell == type)
        {
            (slot as SalePickerItem).saleAmount.text = GameManager.GetSellTradePrice(resourceType).ToString();
        }
        else
        {
            (slot as SalePickerItem).saleAmount.text = GameManager.GetBuyTradePrice(resourceType).ToString();
        }
    }
    
    public void CheckStorageStatus()
    {
        if (null == building)
        {
            return;
        }

        // The slot is enabled only while the building holds at least 1 of the resource in its
        // default slot type; otherwise the curtain covers it.
        if (building.ResourceIsAvailable(resourceType.entityType, 1, resourceType.defaultSlotType, true))
        {
            slot.bgButton.isEnabled = true;
            slot.curtain.SetActive(false);
        }
        else
        {
            slot.bgButton.isEnabled = false;
            slot.curtain.SetActive(true);
        }

    }
    
    public void CheckTransportStatus()
    {
        if (null == building)
        {
            return;
        }
        // Transport pickers need only a building; their slot is always enabled.
        slot.bgButton.isEnabled = true;
        slot.curtain.SetActive(false);
    }
    
    void OnTooltip(bool show)
    {
        if (show)
        {
            GameTooltip.Show(gameObject, resourceType.TranslatedName);
        }
        else
        {
            GameTooltip.Hide();
        }
    }
    void OnClick()
    {
        // Passes sendObject's own temporaryBuyResource back along with the chosen resource type.
        sendObject.SetResourceFromGUI(resourceType,sendObject.temporaryBuyResource);
        
        // Both picker modes are stopped, since the same handler serves the resource and sale
        // pickers.
        WorldEventHandler.Instance.ResourcePicker.TryStop();
        WorldEventHandler.Instance.ResourceSalePicker.TryStop();
    }
}
