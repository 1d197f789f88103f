/*
 * Slider row that sets a hall's production cap for one resource. Set shows the resource's small
 * icon, and SetAmount maps an amount from 0 to 1000 onto the scrollbar. SliderValueChanged maps
 * the scrollbar back to 0 to 1000, updates the label and passes the cap to cityHall.
 */
using UnityEngine;

public class MaxGoodSlotItem : MonoBehaviour
{
    public ResourceType resType;
    public Hall cityHall;

    public UISprite IconSprite;
    public UILabel slotsLabel;

    public UIScrollBar scrollbar;

    public void Set(ResourceType rType)
    {
        resType = rType;

        UISpriteData icon = IconSprite.atlas.GetSprite(resType.SpriteIconSmall);

        // An icon missing from the atlas hides the sprite and skips sizing.
        if (icon == null)
        {
            IconSprite.enabled = false;
            return;
        }
        IconSprite.enabled = true;

        IconSprite.spriteName = resType.SpriteIconSmall;
        IconSprite.width = icon.width;
        IconSprite.height = icon.height;

        //don't use NguiTools.makepixelperfect, because it messes with rotation (cause we rotate the parent panel)
        GameUtils.VectorUtils.Round(IconSprite.transform);
    }

    public void SetAmount(int amount)
    {
        SetSlotValue(amount);
        // The scrollbar holds amount / 1000, e.g. 250 sets it to 0.25.
        scrollbar.value = amount / 1000f;
    }

    //called from slotPanel/scrollbar
    public void SliderValueChanged()
    {
        // A slider value of 0.4237 gives 423.7, which is rounded to 424 for both the label and the
        // hall.
        float percentage = 1000f * UIProgressBar.current.value;
        SetSlotValue(Mathf.RoundToInt(percentage));
        cityHall.SetMaxProductionAmount(resType.entityType, Mathf.RoundToInt(percentage));
    }

    public void SetSlotValue(int val)
    {
        // The maximum, 1000, shows the localized unlimited text instead of a number.
        slotsLabel.text = (val == 1000) ? I2.Loc.ScriptLocalization.Get("menu/unlimited") : val.ToString();
    }

    //show tooltip
    protected void OnTooltip(bool show)
    {
        if (cityHall == null)
            return;

        string topic = resType.TranslatedName;

        if (show)
            GameTooltip.Show(gameObject, topic, string.Empty);
        else
            GameTooltip.Hide(false);
    }

}
