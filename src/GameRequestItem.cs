/*
 * Icon for one pending party request; clicking it opens the request in GameRequestsUI, and
 * hovering shows the party name and time left.
 */
using UnityEngine;

public class GameRequestItem : MonoBehaviour
{
    public GamePartyRequest request;
    public UISprite icon;
    public UISprite circle;

    private void Update ()
    {
        // The ring fills as time runs out: with requestDuration 60 and TimeLeft 15, fillAmount is
        // 0.75.
        circle.fillAmount = 1f - request.TimeLeft / GameParties.Instance.requestDuration;
    }

    public void SetRequest ( GamePartyRequest request )
    {
        this.request = request;
    }

    public void OpenRequest ()
    {
        GameRequestsUI.OpenRequest ( request );
    }

    void OnTooltip ( bool show )
    {
        if ( show == true )
        {
            GameTooltip.Show ( gameObject , request.fromParty.partyName , request.TimeLeftString );
        }
        else
        {
            GameTooltip.Hide ( false );
        }
    }

    void OnTooltipUpdate ()
    {
        GameTooltip.Show ( gameObject , request.fromParty.partyName , request.TimeLeftString );
    }
}
