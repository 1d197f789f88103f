/*
 * When spawned from a pool, it schedules its own despawn to the named pool after
 * removeAfterSeconds.
 */
using UnityEngine;
using PathologicalGames;

public class RemoveAfterTime : MonoBehaviour {

	public string poolName;
	public float removeAfterSeconds;

	void OnSpawned () {
		PoolManager.Pools[poolName].Despawn(transform, removeAfterSeconds);
	}
}
