using Pathfinding;
using UnityEngine;

/// <summary>
/// Ghost sheepfarm.
/// </summary>
public class GhostSheepfarm : GhostBuilding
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
	/// Gets the tooltip text.
	/// </summary>
	/// <returns>The tooltip text.</returns>
	protected override string GetTooltipText()
	{
		// Extra feeding falls as soil improves: quality 7 gives 30, quality 0 gives 100, and
		// quality 10 or more still gives a floor of 10.
		return string.Format(I2.Loc.ScriptLocalization.Get("menu/buildings/supplementary_feeding") + " " + GetGroundQualityText(), Mathf.Clamp((10 - groundQuality), 1,10) * 10f);
	}

	/// <summary>
	/// Gets the tooltip desc text.
	/// </summary>
	/// <returns>The tooltip desc text.</returns>
	protected override string GetTooltipDescText()
	{
		return I2.Loc.ScriptLocalization.Get("menu/buildings/supplementary_feeding_desc");
	}
}
