/*
 * Preloads pooled prefabs behind a loading screen, spreading spawn-and-despawn work over frames
 * while showing progress and rotating tips. Start clears the done flags, registers nature template
 * prefabs in the Nature pool and sorts the preload list. Setting Load to true starts a stopwatch.
 * Each Update after that refreshes the progress and calls LoadPrefabs for one batch, and loading
 * ends after a pass that runs out of work.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Collections.Generic;
using I2.Loc;
using PathologicalGames;
using UnityEngine;
using Random = UnityEngine.Random;
using Debug = UnityEngine.Debug;


/// <summary>
/// A single preload request: fill poolName's pool for prefabName up to amount instances.
/// vertexCount sets the batch size and the progress weight, and done marks the target as reached.
/// </summary>
[Serializable]
public class PreloadPrefab
{
	public string poolName;
	public string prefabName;
	public int amount;
	public int vertexCount;
	[HideInInspector] public bool done;

	public PreloadPrefab(string poolName, string prefabName, int amount, int verts)
	{
		this.poolName = poolName;
		this.prefabName = prefabName;
		this.amount = amount;
		vertexCount = verts;
	}
}

[Serializable]
public class PreloadPrefabs : ScriptableObject
{
	public PreloadPrefab[] prefabs;
}

public class PoolManagerLoader : MonoBehaviour
{
	public bool enablePreload;
	public UILabel statusLabel;
	public UISprite statusBar;
	public UILabel tipLabel;
	public PreloadPrefabs preloadPrefabs;

	/// <summary>
	/// Assigned in Awake, and Load's setter reads it, so Load must not be set before this component
	/// has woken.
	/// </summary>
	public static PoolManagerLoader Instance;

	/// <summary>
	/// Divisor for the progress bar. Because LastVertexCount only grows, the status can exceed 1
	/// when the list holds more vertices than this.
	/// </summary>
	public int firstPhaseVertexAmount = 3000000;
	public static int LastVertexCount = 0;

	/// <summary>
	/// LoadPrefabs picks this batch limit from the current prefab's vertex count, and Update does
	/// nothing while it is zero.
	/// </summary>
	public static int PrefabsPerFrame = 0;

	private float status;
	private float lastTipTime;
	private int lastTipNumber;
	private static bool loadNow;
	private static bool spawnedSomething;
	private static Stopwatch watch = new Stopwatch();
	/// <summary>
	/// Counts spawns across calls and frames, and LoadPrefabs returns once it equals
	/// PrefabsPerFrame.
	/// </summary>
	private static int liveTick = 0;
	private List<PreloadPrefab> sortedPrefabs = new List<PreloadPrefab>();

	public static bool Load
	{
		get { return loadNow; }
		set
		{
			loadNow = value;
			// A request is dropped when preloading is disabled.
			if (!Instance.enablePreload)
			{
				loadNow = false;
			}
			if (loadNow)
			{
				watch.Reset();
				watch.Start();
				// Makes the next Update run a pass rather than treat the load as finished.
				spawnedSomething = true;
			}
		}
	}

	private void Awake()
	{
		Instance = this;
	}

	private void Start()
	{
		foreach (var prefab in preloadPrefabs.prefabs)
		{
			prefab.done = false;
		}

		PoolManager.Pools.Create("Nature", gameObject);

		var registeredNatures = new List<string>();
		for (int n = 0; n < GameNatures.gn.natureTypes.Length; n++)
		{
			for (int i = 0; i < GameNatures.gn.natureTypes[n].templates.Length; i++)
			{
				GameEntityTypeTemplate t = GameNatures.gn.natureTypes[n].templates[i];
				PrefabPool prefabPool = new PrefabPool(t.Prefab.transform);
				prefabPool.preloadAmount = 1;
				prefabPool.preloadTime = true;
				prefabPool.preloadFrames = 1;
				prefabPool.preloadDelay = 1f;
				// Templates that share a transform name are registered only once.
				if (!registeredNatures.Contains(t.Prefab.transform.name))
				{
					PoolManager.Pools["Nature"].CreatePrefabPool(prefabPool);
					registeredNatures.Add(t.Prefab.transform.name);
				}
			}
		}

		// Entries are processed from the highest vertex count down.
		sortedPrefabs = preloadPrefabs.prefabs.OrderByDescending(p => p.vertexCount).ToList();
		// The integer Random.Range excludes its maximum, so a tip from 1 to amountOfTips is
		// chosen.
		tipLabel.text = ScriptLocalization.Get("tip/tip_" + Random.Range(1, GameManager.Instance.amountOfTips + 1), false);
	}

	private void LoadPrefabs()
	{
		foreach (PreloadPrefab p in sortedPrefabs)
		{
			if (p.done)
			{
				continue;
			}
			// Example: a 2000-vertex prefab allows 50 spawns per frame, while a 5000-vertex one
			// allows 25.
			if (p.vertexCount <= 10)
			{
				PrefabsPerFrame = 100;
			}
			else if (p.vertexCount <= 2500)
			{
				PrefabsPerFrame = 50;
			}
			else
			{
				PrefabsPerFrame = 25;
			}

			// A missing pool entry stops the whole pass, so later entries are not reached this
			// frame.
			if (!PoolManager.Pools[p.poolName].prefabPools.ContainsKey(p.prefabName))
			{
				Debug.Log(p.poolName + ": " + p.prefabName + " not found");
				return;
			}
			if (PoolManager.Pools[p.poolName].prefabPools[p.prefabName].totalCount >= p.amount)
			{
				p.done = true;
				continue;
			}

			// Only the shortfall is spawned: an amount of 10 with 4 already in the pool spawns 6.
			int amountToSpawn = p.amount - PoolManager.Pools[p.poolName].prefabPools[p.prefabName].totalCount;
			for (int i = 0; i < amountToSpawn; i++)
			{
				Transform o = PoolManager.Pools[p.poolName].prefabPools[p.prefabName].SpawnNew();

				//Special case pretick BT's until lock is found
				if (p.poolName.Equals("BehaviorTrees"))
				{
					// Behavior trees go through one enable/disable cycle with auto-start off
					// before they return to the pool.
					var tree = o.GetComponent<BehaviorDesigner.Runtime.BehaviorTree>();
					tree.StartWhenEnabled = false;
					tree.CheckForSerialization();
					tree.EnableBehavior();
					tree.DisableBehavior();
				}

				//Burst to unity memory
				LastVertexCount += p.vertexCount;
				// Each instance is despawned right after spawning and waits inactive in the pool.
				PoolManager.Pools[p.poolName].Despawn(o, p.prefabName, false, true);
				spawnedSomething = true;
				liveTick++;
				// Returning here leaves spawnedSomething true, so loading continues next frame. A
				// partly filled entry resumes because amountToSpawn is recomputed from totalCount.
				if (liveTick == PrefabsPerFrame)
				{
					liveTick = 0;
					return; //Exit and pickup next amount next frame
				}
			}
		}

		// Reached when the list runs out before the batch limit is hit, so the next Update stops
		// the stopwatch and ends loading.
		spawnedSomething = false;
	}

	private void Update()
	{
		if (!enablePreload)
		{
			return;
		}
		if (!loadNow)
		{
			return;
		}
		if (PrefabsPerFrame == 0)
		{
			return;
		}

		// False here only when the previous pass ran out of work. This frame still updates the UI
		// and runs one more pass.
		if (!spawnedSomething)
		{
			watch.Stop();
			Debug.Log("TIME: " + watch.Elapsed.TotalSeconds + "s");
			loadNow = false;
		}

		// Example: 1,500,000 vertices over the default 3,000,000 gives 0.5, which shows as 50%.
		status = (float) LastVertexCount/firstPhaseVertexAmount;
		statusLabel.text = (status*100).ToString("N0") + "%";
		statusBar.fillAmount = status;

		//Update	tipLabel
		if ((Time.realtimeSinceStartup - lastTipTime) >= 15f)
		{
			int nextTipNumber = Random.Range(1, GameManager.Instance.amountOfTips + 1);
			// If the same tip is drawn again the timer is left unchanged, so a new pick is tried
			// next frame.
			if (nextTipNumber != lastTipNumber)
			{
				tipLabel.text = ScriptLocalization.Get("tip/tip_" + nextTipNumber, false);
				lastTipTime = Time.realtimeSinceStartup;
				lastTipNumber = nextTipNumber;
			}
		}

		spawnedSomething = false; //Set in LoadPrefabs if something is found to spawn
		LoadPrefabs();
	}
}
