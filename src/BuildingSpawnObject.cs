/*
 * Serializable spawn record: position, prefab, pool name, and a load-placement flag defaulting
 * true.
 */
using System;
using UnityEngine;

[Serializable]
public class BuildingSpawnObject
{
    public Transform position;
    public GameObject prefab;
    public string poolName;
    public bool onLoadPlace = true;
}
