/*
 * Navmesh cut that can be switched on and off at runtime and asks the pathfinding system for an
 * update only while refresh is set. On enables the cut, sets refresh and records that it has been
 * used. Off disables the cut and requests a refresh only if the cut was ever turned on.
 * RequiresUpdate clears refresh once the base class reports nothing pending, unless stayActive
 * keeps it set.
 */
using Pathfinding;
using UnityEngine;

public class NMeshCut : NavmeshCut
{
    public int pathBitMask = 1;
    public int activatePercentage;
    public bool activateAtStart;
    public bool stayActive;

    [HideInInspector]
    public bool activatedOnce;

    public bool refresh;

    public void Start()
    {
        if (activateAtStart == true)
        {
            On();
        }
    }

    public override bool RequiresUpdate()
    {
        if (refresh)
        {
            bool result = base.RequiresUpdate();
            if (result)
            {
                return true;
            }
            else
            {
                // With stayActive set, refresh stays true, so later changes are still reported
                // through the base check.
                if (stayActive == false)
                {
                    refresh = false;
                }

                return false;
            }
        }
        else
        {
            return false;
        }
    }

    public void On()
    {
        enabled = true;

        refresh = true;
        activatedOnce = true;
    }

    public void Off()
    {
        enabled = false;
        if (activatedOnce)
        {
            refresh = true;
        }
    }

    public void OnDespawned()
    {
    }
}
