/*
 * Serializable settings for one biome: its map texture colour, whether the wagon may start there,
 * splat maps, the mountain, nature, river and animal spawn tables, and flags that switch nature
 * and animal spawning off.
 */
using System;
using Assets.Map;
using UnityEngine;

[Serializable]
public class Biom
{
	public Biome biom;
	public Color textureColor;
	[Tooltip("Is a possible startpoint for the wagon?")]
	public bool canBeStartPoint;
	public SplatMap[] splatMaps;
	[Tooltip("Disable Nature spawning")]
	public bool disableNature = false;
	public MountainMapEntry[] mountains;
	public NatureMapEntry[] nature;
	public RiverMapEntry[] river;
	[Tooltip("Disable Animal spawning")]
	public bool disableAnimals = false;
	public AnimalMapEntry[] animals;
}
