/*
 * Rail building that, on placement, can register itself as the start rail and links its magnets to
 * nearby rail magnets. Deleting or despawning a rail clears the pathfinding connections of its
 * rail nodes and makes them unwalkable.
 */
using System.Collections.Generic;
using UnityEngine;

public class Rail : Building
{
    public bool startRail;

    public UnityEngine.Transform nodes;

    public Magnet[] magnets;

    protected override void Start()
    {
        base.Start();
    }

    public override void OnPlaced()
    {
        base.OnPlaced();
        // Only a freshly placed rail can become the start rail, and only when the query for its
        // entity type returns exactly one building.
        if (!loaded)
        {
            List<Building> building = WorldEventHandler.GetBuildings.Get().ByEntityType(entityType, 0, false);
            if (building.Count == 1)
            {
                startRail = true;
            }
        }
        if (AstarPath.active != null)
        {
            AddNodes();
        }
        else
        {
            MarkMagnetsAsSnapped();
        }
        // This also runs for loaded rails, so a saved startRail flag registers the start rail
        // again.
        if (startRail)
        {
            WorldEventHandler.StartRail.Set(this);
        }
    }

    protected override void OnEnable()
    {
        base.OnEnable();
    }

    public override void OnDelete()
    {
        base.OnDelete();
        RemoveConnections();
    }

    private void RemoveConnections()
    {
        RailNode[] railNodes = nodes.GetComponentsInChildren<RailNode>();
        foreach (RailNode railNode in railNodes)
        {
            // Rail nodes without a graph node are skipped.
            if (railNode.node != null)
            {
                railNode.node.ClearConnections(false);
                railNode.node.Walkable = false;
            }
        }
    }

    private void MarkMagnetsAsSnapped()
    {
        foreach (Magnet magnet in magnets)
        {
            // Looks for colliders within 2 units under layer mask 512. The magnet's own transform
            // is skipped by instance ID, and any other Magnet found marks both magnets as snapped.
            Collider[] colliders = Physics.OverlapSphere(magnet.transform.position, 2f, 512);
            foreach (Collider collider in colliders)
            {
                if (collider.transform.GetInstanceID() != magnet.transform.GetInstanceID())
                {
                    Magnet otherMagnet = collider.transform.GetComponent<Magnet>();
                    if (otherMagnet != null)
                    {
                        magnet.snapped = true;
                        otherMagnet.snapped = true;
                    }
                }
            }
        }
    }

    private void AddNodes()
    {
    }

    protected override void OnDespawned()
    {
        // Despawning also runs the delete path, so node connections are cleared either way.
        base.OnDespawned();
        OnDelete();
    }
}
