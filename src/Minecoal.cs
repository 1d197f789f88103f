/*
 * Coal mine variant whose carry check looks for Coal. Its tooltip uses the building's translated
 * title instead of a mine-type key.
 */
using UnityEngine;

public class Minecoal : MineBuilding
{
    protected override bool WorkerCarryOre()
    {
        foreach (HumanJob job in jobs)
        {
            if (job.Employee == null)
            {
                continue;
            }
            if (job.Employee.HasCarryResource && job.Employee.carryResource.ResourceType.entityType == EntityType.Coal)
            {
                return true;
            }
        }
        return false;
    }

    public override void OnTooltip(bool show)
    {
        // Always formats the coal_left text with the amount left; the tooltip hides when show is
        // false or no mine is linked.
        if (show && mine != null)
        {
            GameTooltip.Show(base.gameObject, BuildingType.TranslatedTitle, string.Format(I2.Loc.ScriptLocalization.Get("mine/coal_left", false), mine.amountLeft));
        }
        else
        {
            GameTooltip.Hide(false);
        }
    }

    protected override void OnTooltipUpdate()
    {
        // Refreshes the open tooltip only while a mine is linked.
        if (mine != null)
            GameTooltip.Show(base.gameObject, BuildingType.TranslatedTitle, string.Format(I2.Loc.ScriptLocalization.Get("mine/coal_left", false), mine.amountLeft));
    }
}
