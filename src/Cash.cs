/*
 * A ground pickup holding a cash amount. Its tooltip shows the localized label with the amount,
 * and a left click adds the amount to GameManager.Money and then despawns the pickup.
 */
using UnityEngine;

public class Cash : GroundObject
{
    public int amount;

    public override void OnTooltip(bool show)
    {
        if (show)
            GameTooltip.Show(this.gameObject, I2.Loc.ScriptLocalization.Get("menu/cash") + ": $" + amount, I2.Loc.ScriptLocalization.Get("playeraction/pickup_desc"));
        else
            GameTooltip.Hide();
    }

    protected void OnTooltipUpdate()
    {
        GameTooltip.Show(this.gameObject, I2.Loc.ScriptLocalization.Get("menu/cash") + ": $" + amount, I2.Loc.ScriptLocalization.Get("playeraction/pickup_desc"));
    }

    void OnLeftMouseDown()
    {
        GameManager.Money += amount;
        Despawn();
    }
}
