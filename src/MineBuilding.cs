/*
 * Building over a MountainMine that reports the amount left, restores the bag animation on
 * placement and releases the mine when despawned. Subclasses override WorkerCarryOre with the
 * resource their workers haul. OnPlaced uses that check to decide whether load step 2 still has a
 * load in hand.
 */
using System;
using UnityEngine;

public class MineBuilding : Building
{
    public MountainMine mine;

    public bool MineIsEmpty
    {
        get
        {
            // An amount of zero or below counts as empty.
            if (mine.amountLeft <= 0)
            {
                return true;
            }
            return false;
        }
    }

    public override void OnPlaced()
    {
        base.OnPlaced();
        // Load step 1 shows a full bag. Step 2 with no worker carrying the resource falls back to
        // step 1 with the full bag shown.
        if (workPositions[0].loadStep == 1)
        {
            buildingAnimations[2].animation.Play("Mine - FillBag_full");
            return;
        }
        if (workPositions[0].loadStep == 2 && !WorkerCarryOre())
        {
            buildingAnimations[2].animation.Play("Mine - FillBag_full");
            workPositions[0].loadStep = 1;
        }
    }

    /// <summary>
    /// Returns true as soon as any employed worker carries Coal; empty job slots are skipped.
    /// </summary>
    protected virtual bool WorkerCarryOre()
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

    public void TakeOre(int amount)
    {
        // Does nothing while no mine is linked.
        if (mine == null)
        {
            return;
        }
        mine.TakeOre(amount);
    }

    public override void OnTooltip(bool show)
    {
        if (show && mine != null)
        {
            // Picks the text key by mine type: Coal gives coal_left, Stone gives stone_left and
            // any other type gives ore_left. The title key is the lower-case type name, for
            // example mine/coal.
            GameTooltip.Show(base.gameObject, I2.Loc.ScriptLocalization.Get("mine/" + mine.type.ToString().ToLower(), false), string.Format((mine.type != MineType.Coal) ? ((mine.type != MineType.Stone) ? I2.Loc.ScriptLocalization.Get("mine/ore_left", false) : I2.Loc.ScriptLocalization.Get("mine/stone_left", false)) : I2.Loc.ScriptLocalization.Get("mine/coal_left", false), mine.amountLeft));
        }
        else
        {
            GameTooltip.Hide(false);
        }
    }

    protected override void OnTooltipUpdate()
    {
        if (!(mine == null))
        {
            GameTooltip.Show(base.gameObject, I2.Loc.ScriptLocalization.Get("mine/" + mine.type.ToString().ToLower(), false), string.Format((mine.type != MineType.Coal) ? ((mine.type != MineType.Stone) ? I2.Loc.ScriptLocalization.Get("mine/ore_left", false) : I2.Loc.ScriptLocalization.Get("mine/stone_left", false)) : I2.Loc.ScriptLocalization.Get("mine/coal_left", false), mine.amountLeft));
        }
    }

    protected override void OnDespawned()
    {
        if (mine != null)
        {
            // Shows the mine's icon again before the reference is dropped.
            mine.ShowIcon(true);
        }
        mine = null;
        base.OnDespawned();
    }
}
