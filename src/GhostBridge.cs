/*
 * Bridge placement ghost that replaces the base check with its own list. The type must be
 * buildable and the ghost inside a city, spanning water with corners in the polygon and no
 * obstacles, snapped when required, and with its build area inside the map. Trigger events from
 * layer 28 never reach the base handlers, and starting the build removes fish swarms within the
 * area.
 */
using UnityEngine;
using GameUtils;
using PathologicalGames;

public class GhostBridge : GhostBuilding {
	
	private GameObject go1;

	protected override bool CanBuild()
	{
		if (!BuildingType.isBuildable() )
			return false;

		if(go1 == null)
		{
			go1 = GameObject.CreatePrimitive(PrimitiveType.Sphere);
			go1.SetActive(false);
			go1.transform.SetParent(CachedTransform, false);
		}

		if(insideCity == null)
			return false;


		if(!IsInWater())
			return false;

		if(!CornerInPolygon())
			return false;

		if(obstacleCount > 0)
			return false;

		if(buildOnlyIfSnapped && WorldEventHandler.EntitySnaped.Get() == null)
			return false;

		// The build area's centre and size are tested in the XZ plane against the map's centre and
		// terrain size.
		Vector3 center = CachedTransform.position + BuildArea.center;

		if(!VectorUtils.RectAInRectB2D(new Vector2(center.x, center.z), new Vector2(BuildArea.size.x, BuildArea.size.z), ProceduralMap.Instance.Center2D, ProceduralMap.Instance.TerrainSize))
			return false;
			
		return true;
	}
	
	bool IsInWater()
	{
		// End points sit 3 units inside each end along forward and side points at half of
		// halfHeight; e.g. halfHeight 10 gives ends at +7 and -7 and sides at +5 and -5. Both ends
		// must sample above 9.98 and both side points below it.
		Vector3 cornerF = CachedTransform.position + CachedTransform.rotation * offset +  (CachedTransform.forward * halfHeight - CachedTransform.forward * 3);
		Vector3 cornerB = CachedTransform.position + CachedTransform.rotation * offset - (CachedTransform.forward * halfHeight - CachedTransform.forward * 3);
		Vector3 sideHori1 = CachedTransform.position + CachedTransform.rotation * offset + CachedTransform.forward * (halfHeight/2);
		Vector3 sideHori2 = CachedTransform.position + CachedTransform.rotation * offset - CachedTransform.forward * (halfHeight/2);

		var cu1 = Terrain.activeTerrain.SampleHeight(cornerF) > 9.98f ? true : false;
		var cu2 = Terrain.activeTerrain.SampleHeight(cornerB) > 9.98f ? true : false;
		var cu3 = Terrain.activeTerrain.SampleHeight(sideHori1) < 9.98f ? true : false;
		var cu4 = Terrain.activeTerrain.SampleHeight(sideHori2) < 9.98f ? true : false;	
		
		if( !cu1 || !cu2 || !cu3 || !cu4 )
			return false;
		
		return true;
	}

	protected virtual bool CanStart_Build()
	{
		if (!CanBuild())
			return false;

		return true;
	}
	
	protected override void Update() { 		
		base.Update ();
		
		if(CanBuild())
			ToGrantColors();
		else
			ToDenyColors();
	}
	
	protected override void OnTriggerEnter(Collider col)
	{
		// Layer 28 colliders are ignored on enter and exit.
		if(col.gameObject.layer == 28)
			return;

		base.OnTriggerEnter(col);
	}
	
	protected override void OnTriggerExit(Collider col)
	{
		if(col.gameObject.layer == 28)
			return;

		base.OnTriggerExit(col);
	}
	
	protected override void OnStart_Build ()
	{
		base.OnStart_Build ();
		
		// Remove fishes
		ClusterManager2.RemoveCellObjectsWithingCorners(CachedTransform.position, BuildAreaCorners, new EntityType[]{EntityType.FishSwarm});
	}
}
