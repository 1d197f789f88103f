/*
 * Serializable inspector settings for mountain spawning: a nature type, a percent spawn chance and
 * templates. Each template has a ratio, a mine count range and weighted mine types.
 */
using System;
using UnityEngine;

[Serializable]
public class MountainMapEntry {
    public NatureType type;

    [Tooltip("The chance of nature to spawn")]
    [Range(0.0f, 100.0f)]
    public int spawnChance;

    public MountainTemplateMapEntry[] templates;
}

[Serializable]
public class MountainTemplateMapEntry {

    public int tIndex;

    [Range(0f, 1f)]
    public float ratio;

    [Range(0f, 10f)]
    public int minMines;

    [Range(0f, 10f)]
    public int maxMines;

    public MountainMineChance[] possibleTypes;


    /// <summary>
    /// HideInInspector keeps these fields serialized but out of the inspector.
    /// </summary>
    [HideInInspector]
    public Bounds[] bounds;

    [HideInInspector]
    public Vector3 localScale;
}
