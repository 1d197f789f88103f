/*
 * Stable that keeps horses on horse-type occupie positions, answers queries about them, sells them
 * for a fixed price and shows mount or unmount tooltips. A horse counts as present when its
 * position is occupied and onPoint. Most queries also require isInside, but the fallback in
 * GetHorse and HorsesInside do not. Selling despawns the horse and resets its position before
 * money is added.
 */
using System.Collections.Generic;
using UnityEngine;

public class Stable : Building
{
    public bool HorsesInside()
    {
        // Calls GetHorse with no rider, so any occupied on-point horse position counts, inside or
        // not.
        Horse horse = GetHorse(null);
        if (horse != null)
        {
            return true;
        }
        return false;
    }

    public Horse GetHorse(Human human)
    {
        // With a rider who owns a horse, that horse is preferred if it stands inside on point.
        // Otherwise the first occupied on-point horse position wins, which may hold another
        // rider's horse or stand outside.
        if (human != null && human.horse != null)
        {
            for (int i = 0; i < occupiePositions.Length; i++)
            {
                if (occupiePositions[i].type == OccupiedType.Horse && occupiePositions[i].Occupied && occupiePositions[i].isInside && occupiePositions[i].onPoint && occupiePositions[i].OccupiedByEntity == human.horse)
                {
                    return (Horse)occupiePositions[i].OccupiedByEntity;
                }
            }
        }
        for (int j = 0; j < occupiePositions.Length; j++)
        {
            if (occupiePositions[j].type == OccupiedType.Horse && occupiePositions[j].Occupied && occupiePositions[j].onPoint)
            {
                return (Horse)occupiePositions[j].OccupiedByEntity;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the first inside, unoccupied horse position, or null when all are taken. The unmount
    /// tooltip uses null to show the full marker.
    /// </summary>
    public OccupiePosition FindFreeHorsePosition()
    {
        for (int i = 0; i < occupiePositions.Length; i++)
        {
            if (occupiePositions[i].type == OccupiedType.Horse && occupiePositions[i].isInside && !occupiePositions[i].Occupied)
            {
                return occupiePositions[i];
            }
        }
        return null;
    }

    public List<Horse> GetAllHorses()
    {
        // A new list is built on each call, in position order.
        List<Horse> horses = new List<Horse>();
        for (int i = 0; i < occupiePositions.Length; i++)
        {
            if (occupiePositions[i].type == OccupiedType.Horse && occupiePositions[i].isInside && occupiePositions[i].Occupied && occupiePositions[i].onPoint)
            {
                horses.Add((Horse)occupiePositions[i].OccupiedByEntity);
            }
        }
        return horses;
    }

    public bool SellRandomHorse()
    {
        // Picks the first match in array order, not at random. An ownerless horse is preferred,
        // and an owned horse is sold only if none exists. Either way one horse brings
        // moneyForAbondenedHorse and the method returns true; it returns false when no horse
        // qualifies.
        foreach (OccupiePosition occupiePosition in occupiePositions)
        {
            if (occupiePosition.type != OccupiedType.Horse || !occupiePosition.isInside || !occupiePosition.Occupied || !occupiePosition.onPoint || !(occupiePosition.OccupiedByEntity is Horse) || !(((Horse)occupiePosition.OccupiedByEntity).owner == null))
            {
                continue;
            }
            ((Horse)occupiePosition.OccupiedByEntity).Despawn();
            occupiePosition.Reset();
            GameManager.Money += GameManager.Instance.moneyForAbondenedHorse;
            return true;
        }
        foreach (OccupiePosition occupiePosition in occupiePositions)
        {
            if (occupiePosition.type == OccupiedType.Horse && occupiePosition.isInside && occupiePosition.Occupied && occupiePosition.onPoint && occupiePosition.OccupiedByEntity is Horse)
            {
                ((Horse)occupiePosition.OccupiedByEntity).Despawn();
                occupiePosition.Reset();
                GameManager.Money += GameManager.Instance.moneyForAbondenedHorse;
                return true;
            }
        }
        return false;
    }

    public void SellAbondenedHorses()
    {
        // Every ownerless horse inside is sold, then money is added once. For example, 3 horses at
        // a price of 50 add 150; when none are sold the money is left alone.
        int sold = 0;
        foreach (OccupiePosition occupiePosition in occupiePositions)
        {
            if (occupiePosition.type == OccupiedType.Horse && occupiePosition.isInside && occupiePosition.Occupied && occupiePosition.onPoint && occupiePosition.OccupiedByEntity is Horse && ((Horse)occupiePosition.OccupiedByEntity).owner == null)
            {
                ((Horse)occupiePosition.OccupiedByEntity).Despawn();
                occupiePosition.Reset();
                sold++;
            }
        }
        if (sold == 0)
        {
            return;
        }
        GameManager.Money += sold * GameManager.Instance.moneyForAbondenedHorse;
    }

    public override void DestroyBuilding(bool force = false)
    {
        // Before the base teardown, each horse inside is moved to height 10 while keeping its x
        // and z.
        foreach (OccupiePosition occupiePosition in occupiePositions)
        {
            if (occupiePosition.type == OccupiedType.Horse && occupiePosition.isInside && occupiePosition.Occupied && occupiePosition.onPoint && occupiePosition.OccupiedByEntity is Horse)
            {
                Vector3 position = occupiePosition.OccupiedByEntity.CachedTransform.position;
                position.y = 10f;
                (occupiePosition.OccupiedByEntity as Horse).CachedTransform.position = position;
            }
        }
        base.DestroyBuilding(force);
    }

    public override void OnTooltip(bool show)
    {
        if (show)
        {
            // The hover action picks the text. Mount shows the mount text, and unmount adds a red
            // full suffix when FindFreeHorsePosition finds no slot. Any other action shows the
            // building title.
            if (InputController.HoverAction == PlayerAction.MountHorse)
            {
                GameTooltip.Show(base.gameObject, I2.Loc.ScriptLocalization.Get("playeraction/mounthorse_from_stable", false), string.Empty);
            }
            else if (InputController.HoverAction == PlayerAction.UnmountHorse)
            {
                GameTooltip.Show(base.gameObject, I2.Loc.ScriptLocalization.Get("playeraction/unmounthorse_in_stable", false) + ((FindFreeHorsePosition() != null) ? string.Empty : (" [FF0000]" + I2.Loc.ScriptLocalization.Get("menu/full", false) + "[-]")), string.Empty);
            }
            else
            {
                GameTooltip.Show(base.gameObject, BuildingType.TranslatedTitle, string.Empty);
            }
        }
        else
        {
            GameTooltip.Hide(false);
        }
    }

    protected override void OnTooltipUpdate()
    {
        // Makes the same choice as OnTooltip while the tooltip stays open, so the full marker
        // follows the free slots.
        if (InputController.HoverAction == PlayerAction.MountHorse)
        {
            GameTooltip.Show(base.gameObject, I2.Loc.ScriptLocalization.Get("playeraction/mounthorse_from_stable", false), string.Empty);
        }
        else if (InputController.HoverAction == PlayerAction.UnmountHorse)
        {
            GameTooltip.Show(base.gameObject, I2.Loc.ScriptLocalization.Get("playeraction/unmounthorse_in_stable", false) + ((FindFreeHorsePosition() != null) ? string.Empty : (" [FF0000]" + I2.Loc.ScriptLocalization.Get("menu/full", false) + "[-]")), string.Empty);
        }
        else
        {
            GameTooltip.Show(base.gameObject, BuildingType.TranslatedTitle, string.Empty);
        }
    }
}
