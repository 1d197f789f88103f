/*
 * Serializable per-type settings for nature entities: rotation, fill amounts, world-cutter
 * spawning, the walk-over removal radius and map brushes.
 */
using UnityEngine;

[System.Serializable]
public class NatureTemplate : GameEntityTypeTemplate
{
	public Vector3 rotation;
	public int fillAmounts;
	public int defaultFillAmount;
	[Tooltip("Spawn all cutters from this prefab in the world at world generation")]
	public bool spawnWorldCutters;
	[Tooltip("The radius of the collider placed on the template")]
	public float removeWhenWalkOverRadius;

	public Texture2D[] mapBrushes;
}
