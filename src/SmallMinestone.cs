/*
 * Small stone mine whose tooltip uses the building's translated title with the stone_left text.
 * Its WorkerCarryOre feeds the load step check in MineBuilding.OnPlaced.
 */
using UnityEngine;

public class SmallMinestone : MineBuilding
{
    protected override bool WorkerCarryOre()
    {
        foreach (HumanJob job in jobs)
        {
            if (job.Employee == null)
            {
                continue;
            }
            // The carry check matches Stone.
            if (job.Employee.HasCarryResource && job.Employee.carryResource.ResourceType.entityType == EntityType.Stone)
            {
                return true;
            }
        }
        return false;
    }

    public override void OnTooltip(bool show)
    {
        // Shows the stone amount left only when asked to show and a mine is linked; otherwise the
        // tooltip hides.
        if (show && mine != null)
        {
            GameTooltip.Show(base.gameObject, BuildingType.TranslatedTitle, string.Format(I2.Loc.ScriptLocalization.Get("mine/stone_left", false), mine.amountLeft));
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
            GameTooltip.Show(base.gameObject, BuildingType.TranslatedTitle, string.Format(I2.Loc.ScriptLocalization.Get("mine/stone_left", false), mine.amountLeft));
    }
}
