// Stand-in for PathologicalGames PoolManager: named pools that reuse despawned instances instead of destroying them.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
	public static class PoolManager
	{
		public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
	}

	public class SpawnPoolsDict
	{
		readonly Dictionary<string, SpawnPool> m_Pools = new Dictionary<string, SpawnPool>();

		public SpawnPool this[string key]
		{
			get
			{
				SpawnPool pool;
				if (!m_Pools.TryGetValue(key, out pool))
				{
					throw new KeyNotFoundException("A Pool with the name '" + key + "' not found.");
				}
				return pool;
			}
		}

		// Adds a SpawnPool named poolName to owner and registers it.
		public SpawnPool Create(string poolName, GameObject owner)
		{
			if (m_Pools.ContainsKey(poolName))
			{
				Debug.LogError("A pool with the name '" + poolName + "' already exists");
				return null;
			}
			SpawnPool pool = owner.AddComponent<SpawnPool>();
			pool.poolName = poolName;
			m_Pools.Add(poolName, pool);
			return pool;
		}

		internal void Remove(SpawnPool pool)
		{
			SpawnPool held;
			if (m_Pools.TryGetValue(pool.poolName, out held) && ReferenceEquals(held, pool))
			{
				m_Pools.Remove(pool.poolName);
			}
		}
	}

	// A named pool; its transform is the group that despawned instances are kept under.
	public class SpawnPool : MonoBehaviour
	{
		public string poolName = "";
		public readonly Dictionary<string, PrefabPool> prefabPools = new Dictionary<string, PrefabPool>();

		public Transform group
		{
			get { return transform; }
		}

		private void OnDestroy()
		{
			PoolManager.Pools.Remove(this);
		}

		// Registers the prefab's pool (keyed by the prefab's name) and preloads its instances.
		public void CreatePrefabPool(PrefabPool prefabPool)
		{
			if (prefabPools.ContainsKey(prefabPool.prefab.name))
			{
				Debug.LogError(poolName + ": a PrefabPool for '" + prefabPool.prefab.name + "' already exists");
				return;
			}
			prefabPool.spawnPool = this;
			prefabPools.Add(prefabPool.prefab.name, prefabPool);
			if (prefabPool.preloadTime && prefabPool.preloadAmount > 0)
			{
				StartCoroutine(prefabPool.PreloadOverTime());
			}
			else
			{
				prefabPool.Preload(prefabPool.preloadAmount);
			}
		}

		PrefabPool PoolOf(GameObject prefab)
		{
			foreach (PrefabPool p in prefabPools.Values)
			{
				if (p.prefab.gameObject == prefab)
				{
					return p;
				}
			}
			PrefabPool named;
			if (prefabPools.TryGetValue(prefab.name, out named))
			{
				return named;
			}
			PrefabPool created = new PrefabPool(prefab.transform);
			created.preloadAmount = 0;
			CreatePrefabPool(created);
			return created;
		}

		PrefabPool PoolOf(string prefabName)
		{
			PrefabPool p;
			if (!prefabPools.TryGetValue(prefabName, out p))
			{
				Debug.LogError(poolName + ": no prefab named '" + prefabName + "' in this pool");
			}
			return p;
		}

		public Transform Spawn(GameObject prefab)
		{
			return Place(PoolOf(prefab), Vector3.zero, Quaternion.identity, null, true);
		}

		public Transform Spawn(GameObject prefab, Vector3 pos, Quaternion rot)
		{
			return Place(PoolOf(prefab), pos, rot, null, true);
		}

		public Transform Spawn(GameObject prefab, Transform parent)
		{
			return Place(PoolOf(prefab), Vector3.zero, Quaternion.identity, parent, false);
		}

		public Transform Spawn(string prefabName)
		{
			return Place(PoolOf(prefabName), Vector3.zero, Quaternion.identity, null, true);
		}

		public Transform Spawn(string prefabName, Vector3 pos, Quaternion rot)
		{
			return Place(PoolOf(prefabName), pos, rot, null, true);
		}

		public Transform Spawn(string prefabName, Transform parent)
		{
			return Place(PoolOf(prefabName), Vector3.zero, Quaternion.identity, parent, false);
		}

		public Transform Spawn(string prefabName, Vector3 pos, Quaternion rot, Transform parent)
		{
			return Place(PoolOf(prefabName), pos, rot, parent, true);
		}

		// Takes an instance, parents it (the pool's group when no parent is asked), sets the world
		// position and rotation, or under a parent without a position the prefab's local ones, and
		// activates it and sends OnSpawned.
		Transform Place(PrefabPool pp, Vector3 pos, Quaternion rot, Transform parent, bool world)
		{
			if (pp == null)
			{
				return null;
			}
			Transform inst = pp.Take(pos, rot);
			inst.SetParent(parent != null ? parent : group, parent == null);
			if (world)
			{
				inst.SetPositionAndRotation(pos, rot);
			}
			else
			{
				inst.localPosition = pp.prefab.localPosition;
				inst.localRotation = pp.prefab.localRotation;
				inst.localScale = pp.prefab.localScale;
			}
			inst.gameObject.SetActive(true);
			inst.gameObject.BroadcastMessage("OnSpawned", this, SendMessageOptions.DontRequireReceiver);
			return inst;
		}

		public bool IsSpawned(Transform instance)
		{
			return Owner(instance) != null;
		}

		PrefabPool Owner(Transform instance)
		{
			foreach (PrefabPool each in prefabPools.Values)
			{
				if (each.m_Spawned.Contains(instance))
				{
					return each;
				}
			}
			return null;
		}

		public void Despawn(Transform instance)
		{
			Despawn(instance, group, string.Empty, true, true);
		}

		public void Despawn(Transform instance, Transform parent)
		{
			Despawn(instance, parent, string.Empty, true, true);
		}

		// sendMessage sends OnDespawned, deactivate turns the instance off; every prefab's pool is
		// searched for the instance, whatever prefabName says.
		public void Despawn(Transform instance, string prefabName, bool sendMessage, bool deactivate)
		{
			Despawn(instance, group, prefabName, sendMessage, deactivate);
		}

		public void Despawn(Transform instance, Transform parent, string prefabName, bool sendMessage, bool deactivate)
		{
			PrefabPool pp = instance == null ? null : Owner(instance);
			if (pp == null)
			{
				Debug.LogWarning(poolName + ": " + (instance == null ? "null" : instance.name) + " was not spawned by this pool");
				return;
			}
			pp.m_Spawned.Remove(instance);
			pp.m_Despawned.Add(instance);
			if (sendMessage)
			{
				instance.gameObject.BroadcastMessage("OnDespawned", this, SendMessageOptions.DontRequireReceiver);
			}
			instance.SetParent(parent != null ? parent : group, true);
			if (deactivate)
			{
				instance.gameObject.SetActive(false);
			}
		}

		// Despawns after the delay unless the instance was despawned (turned off) meanwhile.
		public void Despawn(Transform instance, float seconds)
		{
			StartCoroutine(DespawnLater(instance, seconds));
		}

		IEnumerator DespawnLater(Transform instance, float seconds)
		{
			GameObject go = instance.gameObject;
			for (float t = 0f; t < seconds; t += Time.deltaTime)
			{
				yield return null;
				if (go == null || !go.activeInHierarchy)
				{
					yield break;
				}
			}
			if (IsSpawned(instance))
			{
				Despawn(instance);
			}
		}
	}

	// The instances of one prefab within a SpawnPool: those spawned and those waiting for reuse.
	public class PrefabPool
	{
		public Transform prefab;
		internal SpawnPool spawnPool;
		public int preloadAmount = 1;
		public bool preloadTime;
		public int preloadFrames = 2;
		public float preloadDelay;
		internal readonly HashSet<Transform> m_Spawned = new HashSet<Transform>();
		internal readonly List<Transform> m_Despawned = new List<Transform>();

		public PrefabPool(Transform prefab)
		{
			this.prefab = prefab;
		}

		public int totalCount
		{
			get { return m_Spawned.Count + m_Despawned.Count; }
		}

		// A despawned instance if one is left, else a new one; counted as spawned.
		internal Transform Take(Vector3 pos, Quaternion rot)
		{
			while (m_Despawned.Count > 0)
			{
				Transform inst = m_Despawned[m_Despawned.Count - 1];
				m_Despawned.RemoveAt(m_Despawned.Count - 1);
				if (inst != null)
				{
					m_Spawned.Add(inst);
					return inst;
				}
			}
			return SpawnNew(pos, rot);
		}

		public Transform SpawnNew()
		{
			return SpawnNew(Vector3.zero, Quaternion.identity);
		}

		// Instantiates the prefab under the pool's group, named after the prefab and its number.
		internal Transform SpawnNew(Vector3 pos, Quaternion rot)
		{
			m_Despawned.RemoveAll(t => t == null);
			m_Spawned.RemoveWhere(t => t == null);
			Transform inst = Object.Instantiate(prefab.gameObject, pos, rot).transform;
			inst.name = prefab.name + (totalCount + 1).ToString("#000");
			if (spawnPool != null)
			{
				inst.SetParent(spawnPool.group, true);
			}
			m_Spawned.Add(inst);
			return inst;
		}

		internal void Preload(int amount)
		{
			for (int i = 0; i < amount; i++)
			{
				spawnPool.Despawn(SpawnNew(), prefab.name, false, true);
			}
		}

		// Waits preloadDelay seconds, then spreads the preload over preloadFrames frames.
		internal IEnumerator PreloadOverTime()
		{
			yield return new WaitForSeconds(preloadDelay);
			int frames = Mathf.Max(1, preloadFrames);
			int perFrame = Mathf.Max(1, preloadAmount / frames);
			while (totalCount < preloadAmount)
			{
				Preload(Mathf.Min(perFrame, preloadAmount - totalCount));
				yield return null;
			}
		}
	}
}
