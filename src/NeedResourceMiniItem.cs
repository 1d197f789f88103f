/*
 * Small icon showing have and need counts for one resource. Each SetResource overload takes a
 * GameResource, a ResourceType, or an EntityType mapped to its resource type. It stores the
 * resource, sets its icon, resets the have count to 0, writes the needed amount and clears the
 * alternate tooltip. SetValue and SetNeedValue update the counts later.
 */
using UnityEngine;

public class NeedResourceMiniItem : MonoBehaviour
{

    public UISprite resSprite;
    public UILabel resIsLable;
    public UILabel resNeedLabel;

    [HideInInspector]
    public GameResource resource;

    [HideInInspector]
    public string altTooltipTopic;

    public void SetResource(GameResource res)
    {
        resource = res;

        SetSprite(res.ResourceType.SpriteIcon);
        resIsLable.text = "0";
        resNeedLabel.text = res.Amount.ToString();
        altTooltipTopic = string.Empty;
    }

    public void SetResource(ResourceType type, float amount)
    {
        resource = new GameResource(type); ;

        SetSprite(resource.ResourceType.SpriteIcon);
        resIsLable.text = "0";
        // A float amount prints through the default ToString, so 2.5 shows as "2.5" and 3 shows as
        // "3".
        resNeedLabel.text = amount.ToString();
        altTooltipTopic = string.Empty;
    }

    public void SetResource(EntityType type, float amount)
    {
        resource = new GameResource(GameResources.GetResourceTypeByEntityType(type)); ;

        SetSprite(resource.ResourceType.SpriteIcon);
        resIsLable.text = "0";
        resNeedLabel.text = amount.ToString();
        altTooltipTopic = string.Empty;
    }

    public void SetSprite(string s)
    {
        resSprite.spriteName = s;
    }

    public void SetValue(int v)
    {
        resIsLable.text = v.ToString();
    }

    public void SetNeedValue(int v)
    {
        resNeedLabel.text = v.ToString();
    }

    //show tooltip
    protected void OnTooltip(bool show)
    {
        if (show)
        {
            // altTooltipTopic, when set, replaces the resource's translated name in the tooltip.
            GameTooltip.Show(gameObject, !string.IsNullOrEmpty(altTooltipTopic) ? altTooltipTopic : resource.ResourceType.TranslatedName, string.Empty);
        }
        else
        {
            GameTooltip.Hide(false);
        }
    }
}
