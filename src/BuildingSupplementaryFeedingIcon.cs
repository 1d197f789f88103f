/*
 * Colours a supplementary-feeding icon border by ground quality and shows, as a tooltip, a feeding
 * percentage that rises as quality falls. SetBuilding must run first.
 */
using UnityEngine;
using Pathfinding;
using I2.Loc;

public class BuildingSupplementaryFeedingIcon : MonoBehaviour
{
	public UISprite border;

	Building building;

	public void SetBuilding(Building b)
	{
		building = b;
		// These are the same thresholds and colours as the soil-quality icon, so both icons match
		// for one building.
		if(building.groundQuality > 7)
			border.color = GameManager.Instance.roundButtonGreen;
		else if(building.groundQuality > 3)
			border.color = GameManager.Instance.roundButtonYellow;
		else
			border.color = GameManager.Instance.roundButtonRed;
	}

	/// <summary>
	/// The feeding value is 10 minus quality, clamped to 1..10, times 10. For example, quality 7
	/// gives 30, and quality 10 or more clamps to 1, giving 10.
	/// </summary>
	public virtual void OnTooltip( bool show )
	{
		if(show)
			GameTooltip.Show(gameObject, string.Format(ScriptLocalization.Get("menu/buildings/supplementary_feeding"), Mathf.Clamp(10 - building.groundQuality, 1, 10) * 10f), string.Empty);
		else
			GameTooltip.Hide();
	}
	
	/// <summary>
	/// Repeats the show text so the value stays current while hovered.
	/// </summary>
	protected virtual void OnTooltipUpdate()
	{
		GameTooltip.Show(gameObject, string.Format(ScriptLocalization.Get("menu/buildings/supplementary_feeding"), Mathf.Clamp(10 - building.groundQuality, 1, 10) * 10f), string.Empty);
	}
}
