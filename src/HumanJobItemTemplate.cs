/*
 * Asset for a held job item: prefab, pool, attach body position and offsets, plus an optional
 * particle effect with its own pool, attach point, offsets, sound and despawn delay.
 */
using UnityEngine;

[System.Serializable]
public class HumanJobItemTemplate : ScriptableObject {
	public GameObject Prefab;
	public string PoolName;
	public EntityType entityType;
	public JobItem jobItem;
	public BodyPosition bodyPosition;
	public Vector3 Position;
	public Vector3 Rotation;

	public GameObject particlePrefab;
    public string particlePrefabPoolName;
	public BodyPosition particleBodyPosition = BodyPosition.FullBody;
	[DarkTonic.MasterAudio.SoundGroup]
	public string sound;
	public float despawnParticleTime;
	public Vector3 particleSpawnPositionOffset;
	public Vector3 particleSpawnRotationOffset;
}
