/*
 * Despawns itself back to the Objects pool despawnAfter seconds after the pool spawns it.
 */
using PathologicalGames;
using UnityEngine;

public class BottleImpact : MonoBehaviour
{
	public float despawnAfter;
    void OnSpawned()
	{
		Invoke("Despawn", despawnAfter);
	}

	void Despawn()
	{
        PoolManager.Pools["Objects"].Despawn(transform, string.Empty, true, true);
	}
}
