/*
 * A row for one wagon in a transport route list. It shows a numbered name, passes start, pause and
 * removal on to the wagon and to TransportRoutes, and each frame shows start while the route is
 * idle and stop while it runs.
 */
using UnityEngine;

public class WagonItem : MonoBehaviour
{
    public UILabel nameLabel;
    public TransportWagon wagon;
    public UIButton startButton;
    public UIButton stopButton;

    public void Remove()
    {
        TransportRoutes.RemoveWagonFromRoute(this);
    }

    public void SetPosition(int position)
    {
        nameLabel.text = I2.Loc.ScriptLocalization.Get("units/wagon") + " #" + position;
        // Zero-padded to four digits, so 7 gives "0007" and string order of the names follows
        // position order up to 9999.
        transform.name = position.ToString("0000");
    }

    public void StartRoute()
    {
        wagon.StartRoute();
    }

    /// <summary>
    /// The stop button pauses the wagon's route rather than ending it.
    /// </summary>
    public void StopRoute()
    {
        wagon.PauseRoute();
    }

    private void Update()
    {
        if (!enabled)
            return;

        if (!wagon.routeStarted)
        {
            startButton.gameObject.SetActive(true);
            stopButton.gameObject.SetActive(false);
        }
        else
        {
            startButton.gameObject.SetActive(false);
            stopButton.gameObject.SetActive(true);
        }
    }
}
