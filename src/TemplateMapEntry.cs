/*
 * Serializable nature template settings: index, ratio and a size that sets how densely entities
 * fit. It also holds hidden bounds and scale, a fill amount range that defaults to one, and a
 * collision test switch that is on by default.
 */
using System;
using UnityEngine;

[Serializable]
public class TemplateMapEntry {

	public int   tIndex;

	[Range(0f, 1f)]
	public float ratio;

    [UnityEngine.Tooltip("The size of the entity. The smaller it is, the more entities fits onto the surface")]
    public float sSize;

	/// <summary>
	/// HideInInspector keeps these serialized but out of the inspector.
	/// </summary>
	[HideInInspector]
	public Bounds[] bounds;

	[HideInInspector]
	public Vector3 localScale;

    [Tooltip("Min fill amount of the entity. E.g. used for mines (amount of rock pieces)")]
    public int minFillAmount = 1;
    
    [Tooltip("Max fill amount of the entity. E.g. used for mines (amount of rock pieces)")]
    public int maxFillAmount = 1;

    [Tooltip("Test for collision with other objects")]
    public bool collisionTest = true;
}
