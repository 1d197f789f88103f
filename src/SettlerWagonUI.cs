/// <summary>
/// Shows the settler wagon purchase tooltip with the cost placed into a localized string. OnTooltip
/// shows or hides it, and OnTooltipUpdate redraws it with a description added.
/// </summary>
public class SettlerWagonUI : UnityEngine.MonoBehaviour
{
	private void OnTooltip(bool show)
	{
		if (show)
		{
			// The cost is wrapped in red markup when paying would drop money below the game-over
			// level: money 500, cost 400 and level 200 give 100 < 200, so it shows red.
			string text = (GameManager.Money - GameManager.Instance.settlerWagonCosts < GameManager.Instance.gameOverMoney) ? ("[FF0000]$" + GameManager.Instance.settlerWagonCosts.ToString() + "[-]") : ("$" + GameManager.Instance.settlerWagonCosts.ToString());
			GameTooltip.Show(this.gameObject, string.Format(I2.Loc.ScriptLocalization.Get("menu/settlerwagon_buy", false), text), string.Empty);
		}
		else
		{
			GameTooltip.Hide(false);
		}
	}

	private void OnTooltipUpdate()
	{
		string text = (GameManager.Money - GameManager.Instance.settlerWagonCosts < GameManager.Instance.gameOverMoney) ? ("[FF0000]$" + GameManager.Instance.settlerWagonCosts.ToString() + "[-]") : ("$" + GameManager.Instance.settlerWagonCosts.ToString());
		GameTooltip.Show(this.gameObject, string.Format(I2.Loc.ScriptLocalization.Get("menu/settlerwagon_buy", false), text), I2.Loc.ScriptLocalization.Get("menu/settlerwagon_buy_desc", false));
	}
}
