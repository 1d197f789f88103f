/*
 * Shows a tooltip for a mountain mine icon. The title comes from the mine type, and the
 * description gives the amount left, using a coal text, a stone text or an ore text for every
 * other type. Hovering shows the tooltip, leaving hides it, and OnTooltipUpdate redraws the same
 * content.
 */
using UnityEngine;

public class MineIconTooltip : MonoBehaviour
{
    public MountainMine mine;

    void OnHover(bool isOver) {
        if (isOver) {
            OnTooltip(isOver);
        } else {
            OnTooltip(false);
        }
    }

    public void OnTooltip(bool show) {
        if (show) {
            // The title key is built from the lowercase type name; for example, Coal gives
            // mine/coal.
            GameTooltip.Show(gameObject, I2.Loc.ScriptLocalization.Get("mine/" + mine.type.ToString().ToLower()),
                string.Format(mine.type == MineType.Coal ? I2.Loc.ScriptLocalization.Get("mine/coal_left") :
                    mine.type == MineType.Stone ? I2.Loc.ScriptLocalization.Get("mine/stone_left") : I2.Loc.ScriptLocalization.Get("mine/ore_left"), mine.amountLeft)
                );
        } else {
            GameTooltip.Hide();
        }

    }

    /// <summary>
    /// update tooltip
    /// </summary>
    protected virtual void OnTooltipUpdate()
    {

        GameTooltip.Show(gameObject, I2.Loc.ScriptLocalization.Get("mine/" + mine.type.ToString().ToLower()),
            string.Format(mine.type == MineType.Coal ? I2.Loc.ScriptLocalization.Get("mine/coal_left") :
                mine.type == MineType.Stone ? I2.Loc.ScriptLocalization.Get("mine/stone_left") : I2.Loc.ScriptLocalization.Get("mine/ore_left"), mine.amountLeft)
            );
    }
}
