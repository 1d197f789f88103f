/*
 * Serializable inspector settings for river spawning: a nature type, a percent chance, a spawn
 * height, a height window and the templates used.
 */
using System;
using UnityEngine;

[Serializable]
public class RiverMapEntry {
    public NatureType type;

    [Tooltip("The chance of nature to spawn")]
    [Range(0.0f, 100.0f)]
    public float spawnchance;

    [Tooltip("Spawn at this height")]
    public float spawnAtHeight = 10;

    [Tooltip("Spawn if height is above")]
    [Range(0.0f, 10.0f)]
    public float spawnIfHeightMin;

    [Tooltip("Spawn if height is below")]
    [Range(0.0f, 10.0f)]
    public float spawnIfHeightMax;

    public RiverTemplateMapEntry[] templates;
}
