using Pathfinding;
using UnityEngine;

/// <summary>
/// Ghost mineiron.
/// </summary>
public class GhostMineiron : GhostBuilding
{
	/// <summary>
	/// Determines whether this instance can build.
	/// </summary>
	/// <returns><c>true</c> if this instance can build; otherwise, <c>false</c>.</returns>
	protected override bool CanBuild()
	{
		// Placement uses only the shared rules of the base preview.
		return base.CanBuild();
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
	/// Update this instance.
	/// </summary>
	protected override void Update()
	{
		// The tint is chosen after base.Update so it matches this frame's placement state.
		base.Update();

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
	/// Raises the start build event.
	/// </summary>
	/// <param name="newBuilding">New building.</param>
	public override void OnStartBuild(Building newBuilding)
	{
		Mineiron type = (Mineiron)newBuilding;
        // The snapped entity is cast to MountainMine, so placement must be snapped onto a mine
        // when the build starts.
        MountainMine selectedMine = (MountainMine)WorldEventHandler.EntitySnaped.Get();
        type.mine = selectedMine;
		// The mine's map icon is hidden once a mine building claims it.
		type.mine.ShowIcon(false);
	}
}
