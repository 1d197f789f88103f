/*
 * Shows the price tooltip for buying a transport wagon, colored red when paying would take money
 * below the game-over threshold.
 */
using I2.Loc;
using UnityEngine;

public class TransportWagonUI : MonoBehaviour
{
    private void OnTooltip (bool show)
    {
        if (show) {
            // [FF0000]…[-] is NGUI color markup. For example, money 1000, cost 300 and threshold
            // 800 give 700 < 800, so the price shows red.
            string text = (GameManager.Money - GameManager.Instance.transportWagonCosts >= GameManager.Instance.gameOverMoney) ? ("$" + GameManager.Instance.transportWagonCosts.ToString ()) : ("[FF0000]$" + GameManager.Instance.transportWagonCosts.ToString () + "[-]");
            GameTooltip.Show (base.gameObject, string.Format (ScriptLocalization.Get ("menu/transportwagon_buy"), text));
        } else {
            GameTooltip.Hide (false);
        }
    }

    private void OnTooltipUpdate ()
    {
        // Rebuilds the same text on every update, so the color follows money changes while the
        // tooltip is open.
        string text = (GameManager.Money - GameManager.Instance.transportWagonCosts >= GameManager.Instance.gameOverMoney) ? ("$" + GameManager.Instance.transportWagonCosts.ToString ()) : ("[FF0000]$" + GameManager.Instance.transportWagonCosts.ToString () + "[-]");
        GameTooltip.Show (base.gameObject, string.Format (ScriptLocalization.Get ("menu/transportwagon_buy"), text));
    }
}
