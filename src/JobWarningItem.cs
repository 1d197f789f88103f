/*
 * Warning entry that gathers town halls lacking a given job type. SetWarning and AddHall append
 * halls and rebuild a comma-joined string of city names for the tooltip. Process drops each hall
 * that now has such a human or is destroyed or despawned, and CanRemoved reports true once no
 * halls remain.
 */
using UnityEngine;
using System.Collections.Generic;

public class JobWarningItem : WarningItem
{
    public EntityType jobType;
    public string jobTooltip;
    public List<Hall> halls = new List<Hall>();

    protected string cityNames;

    public void SetWarning(Hall forHall, EntityType forType, string spriteIcon, string tooltip)
    {
        halls.Add(forHall);
        jobType = forType;
        icon.spriteName = spriteIcon;
        jobTooltip = tooltip;
        cityNames = GetCityNames();
    }

	public override void Process() {
		// Iterates over a copy so that removing from halls does not shift the loop's indices.
		var tempHalls = new List<Hall> (halls);
		int i;
		for (i = 0; i < tempHalls.Count; i++) {
			if (GameCreatures.CountHumanTypeByTownId (jobType, tempHalls [i].EntityId, true) > 0 || tempHalls [i].IsDestroyed || tempHalls [i].IsDespawned) {
				halls.Remove (tempHalls [i]);
			}
		}
	}

    public override bool CanRemoved()
    {
        if (halls.Count == 0)
            return true;
        return false;
    }

    public void AddHall(Hall forHall)
    {
        halls.Add(forHall);
        cityNames = GetCityNames();
    }

    private string GetCityNames()
    {
        string tempNames = string.Empty;
        int i;
        for (i = 0; i < halls.Count; i++)
        {
            tempNames += halls[i].cityName + ",";
        }

        // The trailing comma is trimmed, so halls named A and B give "A,B", and no halls give an
        // empty string.
        return tempNames.TrimEnd(',');
    }

    protected void OnTooltip(bool show)
    {
        if (show)
        {
            // jobTooltip is a format string whose {0} receives the city names.
            GameTooltip.Show(gameObject, string.Format(jobTooltip, cityNames), string.Empty);
        }
        else
        {
            GameTooltip.Hide(false);
        }
    }

    protected void OnTooltipUpdate()
    {
        GameTooltip.Show(gameObject, string.Format(jobTooltip, cityNames), string.Empty);
    }
}
