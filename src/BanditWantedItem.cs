/*
 * Shows a wanted human's bounty and portrait. Its tooltip shows that human's name.
 */
using UnityEngine;

public class BanditWantedItem : MonoBehaviour
{
	public ProfileGenerator picGenerator;

	public UILabel dollarLabel;

	private Human wantedHuman;

	public void SetWantedHuman(Human h)
	{
		wantedHuman = h;
		// The bounty is looked up by using the human's wanted level as an index into the game's
		// wanted-level table.
		dollarLabel.text = "$ " + GameManager.Instance.wantedLevels[h.wantedLevel].bounty;
		picGenerator.SetHuman(h);
	}

	/// <summary>
	/// Relies on SetWantedHuman having run first, since wantedHuman is read here.
	/// </summary>
	private void OnTooltip(bool show)
	{
		if (show)
		{
			GameTooltip.Show(base.gameObject, wantedHuman.humanName, string.Empty);
		}
		else
		{
			GameTooltip.Hide(false);
		}
	}

	private void OnTooltipUpdate()
	{
		GameTooltip.Show(base.gameObject, wantedHuman.humanName, string.Empty);
	}
}
