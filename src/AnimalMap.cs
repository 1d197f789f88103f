/*
 * Serializable animal spawn settings for one biome entry: herd spawn chance, a cap on herd size,
 * meat and leather yield, and a list of templates, each with an index and a 0–1 ratio.
 */
using System;
using UnityEngine;

[Serializable]
public class AnimalMapEntry {
	public AnimalType type;
	[Tooltip("The chance of herd to spawn")]
	[Range(0, 100)] public int herdSpawnchance;
	[Tooltip("The max amount of a herd to spawn")]
	[Range(1, 10)] public int maxHerdAmount;
	[Tooltip("The amount of meat")]
	public int amountOfMeat = 1;
	[Tooltip("The amount of leather")]
	public int amountOfLeather = 1;

	public AnimalTemplateMapEntry[] templates;
}

[Serializable]
public class AnimalTemplateMapEntry
{
	public int tIndex;
	[Range(0, 1)] public float ratio;
	/// <summary>
	/// Hidden in the Inspector, so its value is not edited there.
	/// </summary>
	[HideInInspector] public Bounds bounds;
}
