/*
 * Serializable river template reference with a template index, a ratio, hidden bounds and a fill
 * amount range, such as fish per swarm.
 */
using System;
using UnityEngine;

[Serializable]
public class RiverTemplateMapEntry {

	public int   tIndex;

	[Range(0f, 1f)]
	public float ratio;

	[HideInInspector]
	public Bounds bounds;

    [Tooltip("Min fill amount of the entity. E.g. used for fishSwarm (amount of fishes)")]
    public int minFillAmount;
    
    [Tooltip("Max fill amount of the entity. E.g. used for fishSwarm (amount of fishes)")]
    public int maxFillAmount;

}
