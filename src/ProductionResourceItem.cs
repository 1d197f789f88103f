/*
 * Shows one resource of a building's production in a panel row: its sprite, a
 * current-over-required count, an optional total and a tooltip. SetResource fills the row and
 * resets the counts, and SetValue and SetAllValue then update the current and total numbers.
 * Clicking the row asks BuildingProfileUI to switch to the production entry whose index the row
 * holds.
 */
using UnityEngine;
using I2.Loc;

public class ProductionResourceItem : MonoBehaviour
{
    public UISprite resSprite;
    public UILabel resIsLable;
    public UILabel resNeedLabel;
    public UILabel resSeperatorLabel;
    public UILabel resAllLabel;
    public GameObject curtain;

    /// <summary>
    /// Index of the production entry this row selects; -1 means clicking changes nothing.
    /// </summary>
    public int productionIdx;

    [HideInInspector]
    public BuildingProductionResource resource;
    ResourceType type;
    
    public void ShowCurtain(bool show)
    {
        curtain.SetActive(show);
    }
    
    public void SetProductionIdx(int idx)
    {
        productionIdx = idx;
    }
    
    public void ChangeProductionIdx()
    {
        if (-1 != productionIdx)
        {
            // Forwards the stored index, so SetProductionIdx must be called with a real entry
            // before the click does anything.
            BuildingProfileUI.Instance.ChangeProductionResults(productionIdx);
        }
    }
    
    public void SetResource(BuildingProductionResource res)
    {
        curtain.SetActive(false);
        resource = res;

        resSprite.spriteName = res.sprite.ToString();
        resSprite.MakePixelPerfect();


        // A resource with an entity type shows as "0/amount", for example "0/5" for an amount of
        // 5, until SetValue replaces the 0; without one all three labels stay blank.
        if (res.entityType != EntityType.None)
        {
            resIsLable.text = "0";
            resNeedLabel.text = res.amount.ToString();
            resSeperatorLabel.text = "/";
        }
        else
        {
            resIsLable.text = string.Empty;
            resNeedLabel.text = string.Empty;
            resSeperatorLabel.text = string.Empty;
        }
        // The total is cleared on each new resource and appears only once SetAllValue is called.
        resAllLabel.text = string.Empty;
    }
    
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
            GameTooltip.Show(gameObject, ScriptLocalization.Get(resource.localisation.ToString()));
        }
        else
        {
            GameTooltip.Hide();
        }
    }
}
