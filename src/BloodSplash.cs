/*
 * Pooled splash effect that returns itself to the "Objects" pool two seconds after each spawn.
 */
using UnityEngine;
using PathologicalGames;

public class BloodSplash : MonoBehaviour
{
	private Transform CachedTransform;

	void Awake()
	{
		CachedTransform = transform;
	}

	void OnSpawned()
	{
		Invoke("RemoveBlood", 2f);
	}

	void RemoveBlood()
	{
		PoolManager.Pools["Objects"].Despawn(CachedTransform, string.Empty, true, true);
	}
}
