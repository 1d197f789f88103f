/*
 * Asset for a wearable item: prefab, pool name, materials and profile indices.
 */
using UnityEngine;

[System.Serializable]
public class HumanItem : ScriptableObject {
	public GameObject Prefab;
	public string PoolName;
	public Material[] materials;
	public int[] profilePositions;
}
