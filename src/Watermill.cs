/*
 * Building that spins its wheel each frame, in a direction chosen on placement from the nearest
 * river point.
 */
using Pathfinding;
using UnityEngine;
using ZenFulcrum.Track;

public class Watermill : Building
{

    public Transform p1, p2;

    public Transform wheel;

    private bool wheelForward;

    public override void OnPlaced()
    {

        base.OnPlaced();

        SimpleTransform trans = RiverGenerator.GetNearestPointFromPosition(p1.position);

        Vector3 dir = trans.position - p2.position;
        // The vector runs from p2 to the nearest river point to p1; an angle above 90 degrees with
        // the river's forward reverses the spin.
        float angle = Vector3.Angle(dir, trans.forward);

        if(angle > 90)
        {
            wheelForward = true;
        }
        else
        {
            wheelForward = false;
        }
    }

    void Update()
    {
        // Turns 30 degrees per second about the local x-axis.
        wheel.Rotate((wheelForward) ? -Time.deltaTime * 30f : Time.deltaTime * 30f,  0, 0, Space.Self);
    }
}
