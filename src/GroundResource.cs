/*
 * A resource pile lying on the ground, with its ground id, town, placement, the pooled stack
 * visual that shows it, and whether it counts as a work stack.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class GroundResource : GameResource
{
    public int groundId;
    public int townId;
    public Vector3 groundPosition;
    public float groundRotationAngle;
    public ResourceStackBaker stackBaker;
    public bool isInPartyArea;
    public NMeshCut cut;
    public bool workStack = true;

    public List<Transform> resourceTransforms = new List<Transform>();

    public GroundResource(EntityType entityType) : base (entityType)
    {
    }
}
