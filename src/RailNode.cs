/*
 * Component that pairs a pathfinding PointNode with a Magnet.
 */
using UnityEngine;
using Pathfinding;

public class RailNode : MonoBehaviour {

    public PointNode node;
    public Magnet magnet;
}
