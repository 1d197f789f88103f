/*
 * Holds one job slot of a building, storing its employee as an entity id that is resolved to a
 * Human only when read.
 */
using System;
using UnityEngine;

[Serializable]
public class HumanJob
{
    [HideInInspector]
    public Building building;

    public JobType type;

    public bool locked;

    public int employeeId = -1;

    public bool empty;

    public bool autoScan = true;

    public Vector3 relativePosition;

    private Creature creature;

    public bool HasEmployee
    {
        get { return employeeId > 0; }
    }

    public Human Employee
    {
        get
        {
            if (employeeId == -1)
            {
                return null;
            }

            // The lookup runs on every read, and a creature that is not a Human yields null.
            creature = GameCreatures.GetCreatureByEntityId(employeeId);

            if (creature != null && creature is Human)
            {
                return (Human)creature;
            }

            return null;
        }
    }
}
