/*
 * Asset for a carried resource: prefab, pool name, entity type, position and rotation offsets.
 */
using UnityEngine;

[System.Serializable]
public class HumanResourceTemplate : ScriptableObject {
	public GameObject Prefab;
	public string PoolName;
	public EntityType entityType;
	public Vector3 Position;
	public Vector3 Rotation;
}
