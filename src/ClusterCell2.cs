/*
 * Axis-aligned cell of the cluster grid that owns the CellObject2 entries registered at its
 * position and mirrors them in ClusterManager2.cachedCellObjects. Per-biome ClusterCellBiom2
 * bakers are created on the first Bake for a biome. It answers nearest-object queries by entity
 * type and forwards visibility, bake, hide and show calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameUtils;
using UnityEngine;

public class ClusterCell2 {
	public Bounds b;

	public List<CellObject2> cellObjects = new List<CellObject2>();
	public Dictionary<Biome, ClusterCellBiom2> cellBioms = new Dictionary<Biome, ClusterCellBiom2>();

	public ClusterCell2[] neighbors;
	public ClusterCell2[] neighborsIncludeSelf;


	public ClusterCell2(Bounds bounds) {
		b = bounds;
	}

	public Vector3 Center() {
		return b.center;
	}

	public bool Contains(Vector3 v) {
		return b.Contains(v);
	}

	bool isActive;
	public bool IsActive {
		set {
			isActive = value;
		}
		get {
			return isActive;
		}
	}

	public void RegisterObject(CellObject2 cObject) {
		cellObjects.Add(cObject);
		ClusterManager2.cachedCellObjects.Add(cObject);
	}

	/// <summary>
	/// The object is also released to ListObjectPool, so callers must not use it afterwards.
	/// </summary>
	public void UnregisterObject(CellObject2 cObject) {
		cellObjects.Remove(cObject);
		ClusterManager2.cachedCellObjects.Remove(cObject);
		GameUtils.ObjectPool.ListObjectPool<CellObject2>.Release(cObject);
	}

	public void CheckVisibility(Vector3 center, float radius) {
		foreach(CellObject2 cObj in cellObjects) {
			cObj.CheckVisibility(center, radius);
		}
	}

	public bool IsInRange(Vector3 point, float radius) {
		// The test uses the x/z rectangle of the bounds only.
		return VectorUtils.CircleInRectangle2D(point, radius, Center(), b.size.x, b.size.z);
	}

	/// <summary>
	/// distance is in and out: 0 means no bound, otherwise only closer objects win. Passing the
	/// value from one cell to the next continues the search across cells. Ungrown objects and used
	/// entities are skipped, and objects without an entity qualify.
	/// </summary>
	public CellObject2 GetNearestCellObjectByEntityType(EntityType eType, Vector3 point, float radius, ref float distance) {
		CellObject2 best = null;
		foreach(CellObject2 cObj in cellObjects) {
			if(cObj.gameType.entityType != eType) {
				continue;
			}
			if(!cObj.Grown()) {
				continue;
			}
			if(VectorUtils.PointInRadius(point, radius, cObj.SpawnPosition)) {
					if(cObj.gameEntity == null || (cObj.gameEntity != null && !cObj.gameEntity.used)) {
						float d = Vector3.Distance(point, cObj.SpawnPosition);
						if(distance == 0 || d < distance) {
							distance = d;
							best = cObj;
						}
					}
			}
		}
		return best;
	}

	/// <summary>
	/// This variant also skips occupied entities but does not check growth.
	/// </summary>
	public CellObject2 GetNearestCellObjectByEntityType(List<EntityType> eTypes, Vector3 point, float radius, ref float distance) {
		CellObject2 best = null;
		foreach(CellObject2 cObj in cellObjects) {
			if(!eTypes.Contains(cObj.gameType.entityType)) {
				continue;
			}
			if(VectorUtils.PointInRadius(point, radius, cObj.SpawnPosition)) {
				if(cObj.gameEntity == null || (cObj.gameEntity != null && !cObj.gameEntity.used && !cObj.gameEntity.IsOccupied())) {
					float d = Vector3.Distance(point, cObj.SpawnPosition);
					if(distance == 0 || d < distance) {
						distance = d;
						best = cObj;
					}
				}
			}
		}
		return best;
	}

	public void Bake(Transform instance, Biome biom, List<BakerLOD> bakerLods, TemplateBakeResult[] bakeResults, CellObject2 co) {
		if(!cellBioms.ContainsKey(biom)) {
			cellBioms.Add(biom, new ClusterCellBiom2(biom));
		}
		cellBioms[biom].Bake(instance, bakerLods, bakeResults, co);
	}
	
	public void UnBake(Transform instance, Biome biom, List<BakerLOD> bakerLods) {
		if(cellBioms.ContainsKey(biom)) {
			cellBioms[biom].UnBake(instance, bakerLods);
		}
	}

	public void Hide(Transform instance, Biome biom, BakerLOD bakerLod) {
		if(cellBioms.ContainsKey(biom)) {
			cellBioms[biom].Hide(instance, bakerLod);
		}
	}

	public bool IsHidden(Biome biom, BakerLOD bakerLod) {
		// A biome with no baker counts as hidden.
		return !cellBioms.ContainsKey(biom) || cellBioms[biom].IsHidden(bakerLod);
	}

	public void Show(Transform instance, Biome biom, BakerLOD bakerLod) {
		// Expects the biome entry to exist.
		cellBioms[biom].Show(instance, bakerLod);
	}

	public void RemoveBaker() {
		foreach(KeyValuePair<Biome, ClusterCellBiom2> cBiom in cellBioms) {
			cBiom.Value.RemoveBaker();
		}
		cellBioms.Clear();
	}

	public CellObject2 FindObjectBySpawnInstance(Transform instance) {
		foreach(CellObject2 cObject in cellObjects) {
			if(cObject.spawnInstance != null && cObject.spawnInstance == instance) {
				return cObject;
			}
		}
		return null;
	}

	public void DrawGizmos() {
		if(IsActive) {
			Gizmos.color =  Color.yellow;
		}
		else {
			Gizmos.color = Color.white;
		}

		Gizmos.DrawWireCube(b.center, b.size);
	}
}
