/*
 * Shows a building-tab button that can glow to draw attention, switches tabs on click, and
 * tooltips the tab's localized name.
 */
using UnityEngine;
using I2.Loc;

public class BuildingTabItemGUI : MonoBehaviour
{
	public BuildingTab buildingTab;

	public UISprite backgroundSprite;
	public UISprite iconSprite;

	public GameObject glowAnimation;

	/// <summary>
	/// The glow state is whether the animation object is active.
	/// </summary>
	public bool IsGlowing { get { return glowAnimation.activeSelf; } }

	public void Glow()
	{
		glowAnimation.SetActive(true);
	}
	
	public void StopGlow()
	{
		glowAnimation.SetActive(false);
	}

	private void OnClick()
	{
		// Clicking clears any glow before the tab changes.
		StopGlow();
		GUIManager.ChangeBuildingTab(buildingTab);
	}

	void OnTooltip( bool show )
	{
		if(show)
			GameTooltip.Show(gameObject, ScriptLocalization.Get(buildingTab.Name), string.Empty);
		else
			GameTooltip.Hide();
	}
}
