/*
 * One storage slot of a warehouse. Render picks among three looks in priority order: a curtained
 * resource still in transit with its arrow, blank wood when the slot is empty, or the stored
 * resource with its amount. RenderAmount and SetSalePrice are separate entry points that draw the
 * default resource and the buy/sell prices. The tooltip names whichever resource applies.
 */
using UnityEngine;

public class WarehouseSlotItem : WoodenSlotItem
{
    public int slotIdx;
    public StorageSlot slot;

    public ResourceType inRouteResType;
    public ResourceType defaultResType;
    public GameObject inRouteArrow;

    public GameObject sellBuyInfoGO;
    public UILabel buyLabel;
    public UILabel sellLabel;

    public GameObject addIconGO;

    public void Render()
    {
        // An in-route type wins over a stored slot, so a slot holding wood with stone in route
        // shows stone behind the curtain.
        if (inRouteResType != null)
        {
            RenderSprite(IconSprite, inRouteResType.SpriteIcon);
            curtain.SetActive(true);
            if (!inRouteArrow.activeSelf)
            {
                inRouteArrow.SetActive(true);
            }

            amountBackground.SetActive(false);
            amountLabel.cachedGameObject.SetActive(false);
            cargoBox.SetActive(false);
            sellBuyInfoGO.SetActive(false);
        }
        else if (slot == null)
        {
            RenderBlankWood();
            inRouteArrow.SetActive(false);
            sellBuyInfoGO.SetActive(false);
        }
        else
        {
            // The sale info is not touched here, so prices shown by SetSalePrice stay visible.
            RenderSprite(IconSprite, slot.ResourceType.SpriteIcon);
            amountBackground.SetActive(true);

            amountLabel.cachedGameObject.SetActive(true);
            cargoBox.SetActive(true);

            amountLabel.text = slot.Amount.ToString();
            curtain.SetActive(false);
            inRouteArrow.SetActive(false);
        }
    }

    /// <summary>
    /// Draws defaultResType whether or not a slot is set and leaves the amount label text
    /// unchanged; defaultResType must not be null.
    /// </summary>
    public void RenderAmount()
    {
        RenderSprite(IconSprite, defaultResType.SpriteIcon);
        amountBackground.SetActive(true);

        amountLabel.cachedGameObject.SetActive(true);
        cargoBox.SetActive(true);
        curtain.SetActive(false);
        inRouteArrow.SetActive(false);
        sellBuyInfoGO.SetActive(false);
    }

    public void SetSalePrice(int buyPrice, int sellPrice)
    {
        buyLabel.text = buyPrice.ToString();
        sellLabel.text = sellPrice.ToString();
        sellBuyInfoGO.SetActive(true);
    }

    public void Hide(bool hide = true)
    {
        gameObject.SetActive(!hide);
    }

    private void OnTooltip(bool show)
    {
        // With none of the three resources set, no tooltip is shown.
        if (slot == null && inRouteResType == null && defaultResType == null)
            return;

        if (show)
        {
            // defaultResType takes priority, then the stored slot, then the in-route type with a
            // localized delivered suffix.
            if (defaultResType != null)
            {
                GameTooltip.Show(gameObject, defaultResType.TranslatedName, string.Empty);
            }
            else
            {
                GameTooltip.Show(gameObject, (slot != null ? slot.ResourceType.TranslatedName : inRouteResType.TranslatedName + " (" + I2.Loc.ScriptLocalization.Get("menu/resources/delivered") + ")"), string.Empty);
            }
        }
        else
        {
            GameTooltip.Hide();
        }
    }
}
