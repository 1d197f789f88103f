// Stand-in for ZenFulcrum Track's cart: TrainCart rides a chain of Track pieces (Locomotive derives from it).
using UnityEngine;
using ZenFulcrum.Track;

/// <summary>
/// Rides currentTrack at speed units a second, distance being its fraction of the piece, and
/// passes on to the next piece at the end. A cart stands while it or a cart ahead (NextCart) is
/// stopped.
/// </summary>
public class TrainCart : MonoBehaviour
{
    public Transform cartTransform;
    public Track currentTrack;
    public float distance;
    public float speed = 5f;
    public bool trainStopped;
    public TrainCart NextCart;
    public TrainCart PreviousCart;

    protected virtual void Update()
    {
        if (currentTrack == null || Stopped())
        {
            return;
        }
        distance += speed * Time.deltaTime / Mathf.Max(currentTrack.Curve.Length, 0.01f);
        while (distance > 1 && currentTrack.NextTrack != null)
        {
            float length = currentTrack.Curve.Length;
            currentTrack = currentTrack.NextTrack;
            distance = (distance - 1) * length / Mathf.Max(currentTrack.Curve.Length, 0.01f);
        }
        distance = Mathf.Min(distance, 1);
        SimpleTransform p = currentTrack.transform * currentTrack.Curve.GetPointAt(distance);
        Transform t = cartTransform != null ? cartTransform : transform;
        t.position = p.position;
        t.rotation = p.rotation;
    }

    private bool Stopped()
    {
        for (TrainCart c = this; c != null; c = c.NextCart)
        {
            if (c.trainStopped)
            {
                return true;
            }
        }
        return false;
    }
}
