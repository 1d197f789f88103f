/*
 * Shows one consumption resource as an icon with a have/need count. Food shows blank counts, and
 * other goods start at "0 / needed amount". Callers then fill in the current and total values.
 * Hovering shows the resource's translated name.
 */
using PathologicalGames;
using UnityEngine;

public class ConsumptionGoodItem : MonoBehaviour
{

    public UISprite resSprite;
    public UILabel resIsLable;
    public UILabel resNeedLabel;
    public UILabel resSeperatorLabel;
    public UILabel resAllLabel;

    [HideInInspector]
    public ConsumptionResource resource;

    private ResourceType type;

    public void SetResource(ConsumptionResource res)
    {
        resource = res;
        resSprite.spriteName = res.resource.ResourceType.SpriteIcon;
        resSprite.MakePixelPerfect();
        // Food gets no per-item count, so its three labels are cleared.
        if (!GameResources.IsFood(res.resource.ResourceType))
        {
            resIsLable.text = "0";
            resNeedLabel.text = res.resource.Amount.ToString();
            resSeperatorLabel.text = "/";
        }
        else
        {
            resIsLable.text = string.Empty;
            resNeedLabel.text = string.Empty;
            resSeperatorLabel.text = string.Empty;
        }
        resAllLabel.text = string.Empty;
    }
	
    /// <summary>
    /// Updates only the current amount; the needed amount stays as SetResource set it.
    /// </summary>
    public void SetValue(int v)
    {
        resIsLable.text = v.ToString();
    }

    public void SetAllValue(int v)
    {
        resAllLabel.text = v.ToString();
    }

    void OnTooltip(bool show)
    {
        if (show)
        {
            GameTooltip.Show(gameObject, resource.resource.ResourceType.TranslatedName, string.Empty);
        }
        else
        {
            GameTooltip.Hide(false);
        }
    }
}
