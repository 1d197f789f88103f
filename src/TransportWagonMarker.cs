/*
 * Map marker for a transport wagon that shows its position number and, on request, adds the wagon
 * to the route.
 */
using UnityEngine;

public class TransportWagonMarker : MonoBehaviour
{
    public TransportWagon wagon;

    public UILabel positionLabel;

    public UISprite btnSprite;

    public void AddWagonToRoute ()
    {
        TransportRoutes.AddWagonToRoute (wagon);
    }

    public void ClearPosition ()
    {
        positionLabel.text = string.Empty;
    }

    public void SetPosition (int position)
    {
        positionLabel.text = position.ToString ();
    }

    public void Show (bool show = true)
    {
        base.gameObject.SetActive (show);
    }

    public void ShowInFront ()
    {
        // All markers are pushed back first, so after this only this marker's sprite and label sit
        // at depth 14 in front.
        MapController.SetAllMarkersToBackground ();
        btnSprite.depth = 14;
        positionLabel.depth = 14;
    }
}
