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
		foreach (NavmeshCut cut in FindObjectsOfType<NavmeshCut>())
		{
			cut.RequiresUpdate();
		}
	}

	public static void ResetAll()
	{
		for (int i = 0; i < helpers.Count; i++)
		{
			helpers[i].nextUpdate = 0f;
		}
	}
}
