using System.Collections.Generic;
using Pathfinding;
using UnityEngine;

/// <summary>
/// Keeps the navmesh cuts applied: every updateInterval seconds it asks each cut in the scene
/// whether it changed (RequiresUpdate), which is also how an NMeshCut learns that its change was
/// taken and stops refreshing. ResetAll makes every helper ask again at once, as a reset game
/// starts from a fresh navmesh.
/// </summary>
public class GameTileHandlerHelper : MonoBehaviour
{
	public float updateInterval = 0.5f;

	/// <summary>
	/// How many cuts had changed at the last update.
	/// </summary>
	public int updatedCuts;

	static readonly List<GameTileHandlerHelper> helpers = new List<GameTileHandlerHelper>();

	float nextUpdate;

	void OnEnable()
	{
		helpers.Add(this);
	}

	void OnDisable()
	{
		helpers.Remove(this);
	}

	void Update()
	{
		if (Time.time < nextUpdate)
		{
			return;
		}
		nextUpdate = Time.time + updateInterval;
		updatedCuts = 0;
		NavmeshCut[] cuts = FindObjectsOfType<NavmeshCut>();
		for (int i = 0; i < cuts.Length; i++)
		{
			if (cuts[i].RequiresUpdate())
			{
				updatedCuts++;
			}
		}
	}

	public static void ResetAll()
	{
		for (int i = 0; i < helpers.Count; i++)
		{
			helpers[i].nextUpdate = 0f;
			helpers[i].updatedCuts = 0;
		}
	}
}
