/*
 * Serializable work spot of a building: a position transform, objects shown during work, occupancy
 * data and three step counters. The field initializers give the counters one, but the constructor
 * and Reset set them to zero; Reset also deactivates every attached object, and the constructor
 * starts with an empty object array.
 */
using System;
using UnityEngine;

[Serializable]
public class BuildingWorkPosition

{
    [HideInInspector]
    public Building entity;
    public Transform positionTransform;
    public GameObject[] objects;
    public bool occupied;
    public Creature occupiedBy;
    [TooltipAttribute("Will be saved later")]
    public int loadStep = 1;
    public int workStep = 1;
    public int overallWorkStep = 1;

    public BuildingWorkPosition(Building building, Transform pTransform)
    {
        entity = building;
        positionTransform = pTransform;

        objects = new GameObject[0];

        loadStep = 0;
        workStep = 0;
        overallWorkStep = 0;
    }


    /// <summary>
    /// Requires both the flag and a non-null occupant; the flag alone gives false.
    /// </summary>
    public bool OccupiedWithEntity
    {
        get
        {
            if(occupied && occupiedBy != null)
            {
                return true;
            }

            return false;
        }
    }

    public void Reset()
    {
        loadStep = 0;
        workStep = 0;
        overallWorkStep = 0;

        for (int i = 0; i < objects.Length; i++)
        {
            objects[i].SetActive(false);
        }
    }
}
