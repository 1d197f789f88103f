using Pathfinding;
using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine;

/// <summary>
/// Rail preview with its own placement rule: the first rail may go anywhere free, and later ones
/// must snap when buildOnlyIfSnapped is set.
/// </summary>
public class GhostRail : GhostBuilding
{
	/// <summary>
	/// Determines whether this instance can build.
	/// </summary>
	/// <returns><c>true</c> if this instance can build; otherwise, <c>false</c>.</returns>
	protected override bool CanBuild()
	{
		if (obstacleCount > 0)
		{
			return false;
		}

		// When no building of this entity type exists yet, the snapping requirement is waived.
		if (IsFirstRailOnMap())
		{
			return true;
		}

		if (buildOnlyIfSnapped)
		{
			if (WorldEventHandler.EntitySnaped.Get() == null)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Determines whether this instance can start build.
	/// </summary>
	/// <returns><c>true</c> if this instance can start build; otherwise, <c>false</c>.</returns>
	protected virtual bool CanStart_Build()
	{
		if (!CanBuild())
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Determines whether this instance is first rail on map.
	/// </summary>
	/// <returns><c>true</c> if this instance is first rail on map; otherwise, <c>false</c>.</returns>
	private bool IsFirstRailOnMap()
	{
		// An empty list of buildings of this type means this would be the first one on the map.
		List<Building> trainStationsOrder = WorldEventHandler.GetBuildings.Get().ByEntityType(entityType);
		if (trainStationsOrder.Count <= 0)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	protected override void Update()
	{
		// Only the tint is updated here; base.Update is not called for rails.
		if (CanBuild())
		{
			ToGrantColors();
		}
		else
		{
			ToDenyColors();
		}
	}

	/// <summary>
	/// Raises the enable event.
	/// </summary>
	protected override void OnEnable()
	{
        // Registration is skipped while WorldEventHandler is still unassigned.
        if (WorldEventHandler != null)
            WorldEventHandler.Register(this);
    }

    protected override void OnDisable()
    {
        if (WorldEventHandler != null)
            WorldEventHandler.Unregister(this);
    }
}
