using Pathfinding;
using UnityEngine;

/// <summary>
/// Ghost fountain.
/// </summary>
public class GhostFountain : GhostBuilding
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
	/// Raises the start build event.
	/// </summary>
	/// <param name="newBuilding">New building.</param>
	public override void OnStartBuild(Building newBuilding)
	{
		// The new fountain's water supply is fixed from the ground quality sampled at the spot
		// where it is placed.
		base.OnStartBuild(newBuilding);
        ((Fountain)newBuilding).waterLeft = GetWaterLevel();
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
	/// Gets the water level.
	/// </summary>
	/// <returns>The water level.</returns>
	private int GetWaterLevel()
	{
		// The curve maps ground quality to water, and the int cast drops any fraction, so 7.9
		// becomes 7.
		return (int)GameBuildings.gb.wellWaterGroundCurve.Evaluate(groundQuality);
	}

	/// <summary>
	/// Gets the ground quality scan step.
	/// </summary>
	/// <returns>The ground quality scan step.</returns>
	protected override float GetGroundQualityScanStep()
	{
		// A finer scan step of 1 than the field's 2 samples ground quality more densely under the
		// small footprint.
		return 1f;
	}

	/// <summary>
	/// Gets the tooltip text.
	/// </summary>
	/// <returns>The tooltip text.</returns>
	protected override string GetTooltipText()
	{
        // The tooltip shows the same truncated water amount that the fountain will receive.
        return string.Format(I2.Loc.ScriptLocalization.Get("menu/buildings/water_level") + " " + GetGroundQualityText(), GetWaterLevel());
	}
}
