/*
 * A warning entry for one resource running short in one or more halls. SetWarning starts it with a
 * first hall and the resource, and AddHall adds further halls; each change rebuilds the
 * comma-separated city list used by the tooltip. Process drops halls that have recovered or no
 * longer exist, and CanRemoved reports true once none remain.
 */
using UnityEngine;
using System.Collections.Generic;
using I2.Loc;
using System;

public class ResWarningItem : WarningItem
{
    public ResourceType resType;
    
    protected string cityNames;
    
    public List<Hall> halls = new List<Hall>();
    
    public override void Process()
    {
        // Loops over a copy so removing halls from the live list does not shift the indices being
        // walked.
        List<Hall> hall = new List<Hall>(halls);
        for (int i = 0; i < hall.Count; ++i)
        {
            // A hall counts as recovered once it holds more than 4 of the resource; at exactly 4
            // it stays listed.
            if (hall[i].GetResourceAmount(resType.entityType)>4 || hall[i].IsDestroyed || hall[i].IsDespawned)
            {
                halls.Remove(hall[i]);
            }
        }
    }
    
    public override bool CanRemoved()
    {
        if (halls.Count == 0)
        {
            return true;
        }
        return false;
    }
    
    public void SetWarning(Hall forHall, ResourceType forType)
    {
        halls.Add(forHall);
        resType = forType;
        icon.spriteName = resType.SpriteIconSmall;
        // Names are cached on each change, so Process removals do not update the tooltip text.
        cityNames = GetCityNames();

    }
    public void AddHall(Hall forHall)
    {
        halls.Add(forHall);
        cityNames = GetCityNames();
    }
    
    string GetCityNames()
    {
        string s = string.Empty;
        for (int i=0; i<halls.Count; ++i)
        {
            s += halls[i].cityName + ",";
        }
        // Joins names with commas and trims the last one, so halls named A and B give "A,B".
        return s.TrimEnd(',');
    }
    
    void OnTooltip(bool show)
    {
        if (show)
        {
            GameTooltip.Show(gameObject, string.Format(ScriptLocalization.Get("messages/ingame/short_supply_warning"), resType.TranslatedName, cityNames));
        }
        else
        {
            GameTooltip.Hide();
        }
    }
    void OnTooltipUpdate()
    {
        GameTooltip.Show(gameObject, string.Format(ScriptLocalization.Get("messages/ingame/short_supply_warning"), resType.TranslatedName, cityNames));
    }
    
    void OnDespawned()
    {
        // Clears the halls when the item goes back to the pool, so a reused warning starts empty.
        halls.Clear();
    }
}
