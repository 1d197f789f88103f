/*
 * Serializable inspector settings for spawning one nature type. They hold an overall percent
 * chance, a spread range as a fraction of the polygon surface, a group size range with a radius,
 * and the templates to spawn from.
 */
using System;
using UnityEngine;

[Serializable]
public class NatureMapEntry{
    
    public NatureType                   type;

    [Tooltip("The chance in % if this type will be spawned at all")]
    [Range(0.0f, 100.0f)]
    public int   spawnChance = 100;
    
    [Tooltip("The min amount of surface spread. 1 means 100% of the given polygon surface.")]
    [Range(0.0f, 1.0f)]
    public float minSpread;

    [Tooltip("The max amount of surface spread. 1 means 100% of the given polygon surface.")]
    [Range(0.0f, 1.0f)]
    public float maxSpread;

    [Tooltip("The min group size of the spawn. Use 1 for a single spawn")]
    [Range(1, 20.0f)]
    public int minGroupSize = 1;

    [Tooltip("The max group size of the spawn. Use 1 for a single spawn")]
    [Range(1.0f, 20.0f)]
    public int maxGroupSize = 1;

    [Tooltip("The group radius. The entities try to spawn within this radius.")]
    public float groupRadius = 5;

    public TemplateMapEntry[] templates;
}
