// Stand-in for Relief Terrain Pack (ReliefTerrain and its global settings holder): per-layer settings are held; no shader is fed.
using UnityEngine;

public class ReliefTerrain : MonoBehaviour
{
	public ReliefTerrainGlobalSettingsHolder globalSettingsHolder = new ReliefTerrainGlobalSettingsHolder();

	// The layer count is that of the terrain's splat textures, when the object has a terrain.
	private void Awake()
	{
		Terrain terrain = GetComponent<Terrain>();
		if (terrain != null && terrain.terrainData != null)
		{
			globalSettingsHolder.numLayers = Mathf.Min(terrain.terrainData.splatPrototypes.Length, globalSettingsHolder._snow_strength_per_layer.Length);
		}
	}
}

public class ReliefTerrainGlobalSettingsHolder
{
	public int numLayers;
	public float[] _snow_strength_per_layer = new float[12];

	// Would push the settings into the terrain's material; they are held only.
	public void Refresh(Material mat = null, ReliefTerrain rt_caller = null)
	{
	}
}
