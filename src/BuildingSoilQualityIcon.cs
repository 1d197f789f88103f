/*
 * Colours a building's soil-quality icon border by ground quality and shows the quality as a
 * percentage tooltip. SetBuilding must run before either tooltip method, since both read the
 * stored building.
 */
using UnityEngine;
using Pathfinding;
using I2.Loc;

public class BuildingSoilQualityIcon : MonoBehaviour
{
	public UISprite border;

	Building building;

	public void SetBuilding(Building b)
	{
		building = b;
		// Quality above 7 is green, above 3 up to 7 yellow, and 3 or below red; for example, 5
		// gives yellow.
		if(building.groundQuality > 7)
			border.color = GameManager.Instance.roundButtonGreen;
		else if(building.groundQuality > 3)
			border.color = GameManager.Instance.roundButtonYellow;
		else
			border.color = GameManager.Instance.roundButtonRed;
	}

	/// <summary>
	/// A true argument shows the tooltip and false hides it. The quality is scaled by 10, so
	/// quality 8 reads as 80.
	/// </summary>
	public virtual void OnTooltip( bool show )
	{
		if(show)
			GameTooltip.Show(gameObject, string.Format(ScriptLocalization.Get("menu/buildings/soil_quality"), building.groundQuality * 10f), string.Empty);
		else
			GameTooltip.Hide();
	}
	
	/// <summary>
	/// Rebuilds the same text on each call, so a changed quality shows while the tooltip stays
	/// open.
	/// </summary>
	protected virtual void OnTooltipUpdate()
	{
		GameTooltip.Show(gameObject, string.Format(ScriptLocalization.Get("menu/buildings/soil_quality"), building.groundQuality * 10f), string.Empty);
	}
}
