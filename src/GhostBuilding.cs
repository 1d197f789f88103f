/*
 * Drives the placement preview of a building. Each frame, Update works out the rotated footprint
 * corners, the hall whose border contains the preview, the ground quality, and whether any nearby
 * cell object lies inside the footprint. Trigger callbacks count overlapping obstacles, highlight
 * overlapped buildings and record a build area entity. A static counter shared by all instances
 * periodically clears a stale obstacle count. CanBuild combines these results with building type
 * limits, water and border corner tests and map bounds; IsBuildable and CanSnap both return it.
 * Start must run UpdateSize before the footprint values are usable, and OnDisable undoes the
 * highlights and the shared range circle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using GameUtils;

/// <summary>
///  Represents a GhostBuilding.
/// </summary>
public class GhostBuilding : GhostEntity
{
	/// <summary>
	/// Set to the EntityId of the Building parenting a layer 11 trigger on enter, and reset to 0
	/// when such a trigger exits.
	/// </summary>
	public int buildAreaEntityId;
	/// <summary>
	/// Holds the footprint corners on the XZ plane in perimeter order, so it can be used as a
	/// polygon for the cell object test in Update.
	/// </summary>
	public Vector2[] BuildAreaCorners = new Vector2[4];

	protected BuildingType mBuildingType;
	public Vector3 BuildAreaCorner1;
	public Vector3 BuildAreaCorner2;
	public Vector3 BuildAreaCorner3;
	public Vector3 BuildAreaCorner4;
	bool isInBuildArea;
	protected bool isInBuildingArea;
	/// <summary>
	/// Buildings currently highlighted as blocking; OnDisable hides and clears them so no highlight
	/// outlives the preview.
	/// </summary>
	protected List<Building> collidedBuildings = new List<Building>();
	protected bool triggersCellObject;


	/// <summary>
	/// Footprint extents in world units, derived in UpdateSize from collider size times local
	/// scale; the half values reach from the footprint centre to its edges.
	/// </summary>
	protected float width;
	protected float halfWidth;
	protected float height;
	protected float halfHeight;
	protected Vector3 offset;
	/// <summary>
	/// Static, so one range circle is shared by every ghost instance and any of them may remove it.
	/// </summary>
	static LightCircle circle;
	BoxCollider areaCollider;


	/// <summary>
	/// Cleared at the start of each Update's hall search; insideCity only takes a non-null result,
	/// so it keeps the last hall found while the preview is outside every border.
	/// </summary>
	protected Hall nearestInsideCity;

	[HideInInspector]
	public Hall insideCity;
	[HideInInspector]
	public LightCircle cityCircle;

	public int groundQuality;
	public int lastTemplate;
	public static bool ResetBorder;
	/// <summary>
	/// Static flags shared by all instances: OnTriggerStay and OnTriggerEnter set
	/// somethingBlocking, and Update cycles blockCheckCount to decide when to reset obstacleCount.
	/// </summary>
	static bool somethingBlocking;
	static int blockCheckCount;

	/// <summary>
	/// Gets the type of the building.
	/// </summary>
	public BuildingType BuildingType
	{
		get
		{
			// Looked up lazily from entityType and cached once non-null, so later changes to
			// entityType are not reflected.
			if (mBuildingType == null)
			{
				mBuildingType = GameBuildings.GetBuildingTypeByEntityType(entityType);
			}

			return mBuildingType;
		}
	}

	/// <summary>
	/// Gets the builds the area.
	/// </summary>
	/// <value>The size of the build.</value>
	public BoxCollider BuildArea
	{
		get
		{
			if (areaCollider == null)
			{
				areaCollider = GetComponent<BoxCollider>();
			}

			return areaCollider;
		}
	}

	public Vector3 BuildingAreaSize
	{
		get
		{
			// The getter fills areaCollider as a side effect, which is why the next line reads the
			// field directly; without a BoxCollider the size is zero.
			if (BuildArea != null)
			{
				return areaCollider.size;
			}

			return Vector3.zero;
		}
	}

	public bool IsBuildable
	{
		get
		{
			return CanBuild();
		}
	}

	#region implemented abstract members of GhostEntity

	protected override void Start()
	{
		base.Start();

		BuildAreaCorners = new Vector2[4];

		UpdateSize();
	}

	public bool CanSnap()
	{
        return CanBuild();
	}

	protected virtual void UpdateSize()
	{
		// Example: localScale.x 2 and collider size.x 5 give width 10 and halfWidth 5; the offset
		// keeps the collider centre scaled but drops its height, and it is rotated by the
		// transform wherever it is used.
		width = CachedTransform.localScale.x * BuildArea.size.x;
		halfWidth = width/2f;

		height = CachedTransform.localScale.z * BuildArea.size.z;
		halfHeight = height/2f;

		offset = new Vector3(BuildArea.center.x * CachedTransform.localScale.x, 0f, BuildArea.center.z * CachedTransform.localScale.z);
	}

	protected override bool CanBuild()
	{
		// Checks run in order and the first failure returns false. IsNearSameKind is only reached
		// when a minimum distance is set, because it also adds or removes the shared circle.
		if (BuildingType.minDistanceToSameKind != 0f && IsNearSameKind())
		{
			return false;
		}

		if (!BuildingType.isBuildable())
		{
			return false;
		}

		if (insideCity == null)
		{
			return false;
		}

		// -1 means no limit; for example, a limit of 2 with 2 such buildings already in the hall's
		// town fails.
		if (BuildingType.maxBuildingsInTown != -1 && GameBuildings.CountBuildingTypeInTown(BuildingType.entityType, insideCity.EntityId, false) >= BuildingType.maxBuildingsInTown)
		{
			return false;
		}

		if (CornerInWater())
		{
			return false;
		}

		if (!CornerInPolygon())
		{
			return false;
		}

		GameEntity snappedEntity = WorldEventHandler.EntitySnaped.Get();

		// Snap-only types need a snapped entity and must not overlap a layer 13 building.
		if (buildOnlyIfSnapped)
		{
			if (snappedEntity == null || isInBuildingArea)
			{
				return false;
			}
		}

		if (obstacleCount > 0)
		{
			return false;
		}

		if (!ignoreCellObjectTrigger && triggersCellObject)
		{
			return false;
		}

		Vector3 pos = CachedTransform.position + BuildArea.center;

		// Uses the collider centre and size without rotation or scale to keep the footprint
		// rectangle inside the terrain rectangle.
		if (!VectorUtils.RectAInRectB2D(new Vector2(pos.x, pos.z), new Vector2(BuildArea.size.x, BuildArea.size.z), ProceduralMap.Instance.Center2D, ProceduralMap.Instance.TerrainSize))
		{
			return false;
		}

		return true;
	}

	public virtual bool CanRotate()
	{
		return true;
	}

	protected override void OnTriggerEnter(Collider col)
	{
		// These layers, Mountain colliders for snap-only ghosts and ground objects on layer 28 are
		// ignored; OnTriggerExit repeats the same filters so enters and exits stay balanced in
		// obstacleCount.
		if (col.gameObject.layer == 24)
		{
			return;
		}

		if (col.gameObject.layer == 8)
		{
			return;
		}

		if (col.gameObject.layer == 15)
		{
			return;
		}

		if (col.gameObject.layer == 21)
		{
			return;
		}

		if (col.gameObject.layer == 9)
		{
			return;
		}

		// hallbounds
		if (col.gameObject.layer == 14)
		{
			return;
		}

		// buildingcollider
		if (col.gameObject.layer == 17)
		{
			return;
		}

		// bounds
		if (col.gameObject.layer == 19)
		{
			return;
		}

		// mouse position
		if (col.gameObject.layer == 25)
		{
			return;
		}

		if (col.gameObject.tag == "Mountain" && buildOnlyIfSnapped)
		{
			return;
		}

		int index = 0;
	
		while (index < GameObjects.Instance.groundObjects.Length)
		{
			if (col.gameObject.layer == 28 && col.gameObject.tag == GameObjects.Instance.groundObjects[index].tag)
			{
				return;
			}
			index++;
		}

		// A layer 11 trigger only records its building's id and is not counted as an obstacle.
		if (col.gameObject.layer == 11)
		{
			Building building = col.transform.parent.GetComponent<Building>();
			buildAreaEntityId = building.EntityId;
			isInBuildArea = true;
			return;
		}

		// A layer 13 building is highlighted and then falls through, so it also counts as an
		// obstacle.
		if (col.gameObject.layer == 13)
		{
			Building building = col.transform.parent.GetComponent<Building>();

			if (building != null)
			{
				collidedBuildings.Add(building);
				building.ShowIsBlocking();
				isInBuildingArea = true;
			}
		}

		obstacleCount++;
		somethingBlocking = true;
		return;
	}

	protected override void OnTriggerExit(Collider col)
	{
		if (col.gameObject.layer == 24)
		{
			return;
		}

		if (col.gameObject.layer == 8)
		{
			return;
		}

		if (col.gameObject.layer == 15)
		{
			return;
		}

		if (col.gameObject.layer == 21)
		{
			return;
		}

		if (col.gameObject.layer == 9)
		{
			return;
		}

		// hallbounds
		if (col.gameObject.layer == 14)
		{
			return;
		}

		// buildingcollider
		if (col.gameObject.layer == 17)
		{
			return;
		}

		// bounds
		if (col.gameObject.layer == 19)
		{
			return;
		}

		// mouse position
		if (col.gameObject.layer == 25)
		{
			return;
		}

		if (col.gameObject.tag == "Mountain" && buildOnlyIfSnapped)
		{
			return;
		}

		int index = 0;
		while (index < GameObjects.Instance.groundObjects.Length)
		{
			if (col.gameObject.layer == 28 && col.gameObject.tag == GameObjects.Instance.groundObjects[index].tag)
			{
				return;
			}

			index++;
		}

		if (col.gameObject.layer == 11)
		{
			buildAreaEntityId = 0;
			isInBuildArea = false;
			return;
		}

		if (col.gameObject.layer == 13)
		{
			Building building = col.transform.parent.GetComponent<Building>();

			if (building != null)
			{
				building.HideIsBlocking();
				collidedBuildings.Remove(building);
				isInBuildingArea = false;
			}
		}

		// Mirrors the increment in OnTriggerEnter for every collider that passed the same filters.
		obstacleCount--;
		return;
	}

	protected void OnTriggerStay(Collider col)
	{
		somethingBlocking = true;
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		// Restarts the shared block-check cycle so the next active ghost starts from a cleared
		// flag.
		blockCheckCount = 0;

		if (circle != null)
		{
			LightCircleManager.RemoveCircle(circle);
		}
		circle = null;

		if (collidedBuildings.Count > 0)
		{
			foreach (Building building in collidedBuildings)
			{
				building.HideIsBlocking();
			}
			collidedBuildings.Clear();
		}

		isInBuildingArea = false;
	}

	#endregion

	public virtual void OnStartBuild(Building newBuilding)
	{
		newBuilding.groundQuality = groundQuality;
	}

	protected virtual bool CornerInWater()
	{
		// A corner counts as in water when the sampled terrain height there is below 9.98; one
		// such corner is enough to fail.
		bool corner1 = ((Terrain.activeTerrain.SampleHeight(CachedTransform.position + CachedTransform.rotation * offset + CachedTransform.right * halfWidth + CachedTransform.forward * halfHeight) < 9.98f) ? true : false);
		bool corner2 = ((Terrain.activeTerrain.SampleHeight(CachedTransform.position + CachedTransform.rotation * offset + CachedTransform.right * halfWidth + -CachedTransform.forward * halfHeight) < 9.98f) ? true : false);
		bool corner3 = ((Terrain.activeTerrain.SampleHeight(CachedTransform.position + CachedTransform.rotation * offset - CachedTransform.right * halfWidth + CachedTransform.forward * halfHeight) < 9.98f) ? true : false);
		bool corner4 = ((Terrain.activeTerrain.SampleHeight(CachedTransform.position + CachedTransform.rotation * offset - CachedTransform.right * halfWidth + -CachedTransform.forward * halfHeight) < 9.98f) ? true : false);

		return corner1 || corner2 || corner3 || corner4;
	}

	protected virtual bool CornerInPolygon()
	{
		if (insideCity == null)
		{
			return false;
		}

		Vector3 pos = CachedTransform.position;
		Vector3 right = CachedTransform.right;
		Vector3 forward = CachedTransform.forward;

		bool corner1 = PolygonUtils.IsPointInPolygon(VectorUtils.ToVector2_XZ(pos + CachedTransform.rotation * offset + right * halfWidth + forward * halfHeight), insideCity.BorderPoints);
		bool corner2 = PolygonUtils.IsPointInPolygon(VectorUtils.ToVector2_XZ(pos + CachedTransform.rotation * offset + right * halfWidth + -forward * halfHeight), insideCity.BorderPoints);
		bool corner3 = PolygonUtils.IsPointInPolygon(VectorUtils.ToVector2_XZ(pos + CachedTransform.rotation * offset - right * halfWidth + forward * halfHeight), insideCity.BorderPoints);
		bool corner4 = PolygonUtils.IsPointInPolygon(VectorUtils.ToVector2_XZ(pos + CachedTransform.rotation * offset - right * halfWidth + -forward * halfHeight), insideCity.BorderPoints);

		// Unlike the water test, all four corners must lie inside the hall border.
		return corner1 && corner2 && corner3 && corner4;
	}

	protected virtual void CheckTooltip()
	{
		if (BuildingType.calculateGroundQuality)
		{
			groundQuality = CalculateGroundQuality();

			GameTooltip.Show(this.gameObject, GetTooltipText(), GetTooltipDescText());

		}
	}

	protected override void Update()
	{
		// When the time scale is exactly 0.0001, automatic physics is turned off and one fixed
		// step is simulated per frame, so triggers keep updating.
		if (Time.timeScale == 0.0001f)
		{
			Physics.autoSimulation = false;
			Physics.Simulate(Time.fixedDeltaTime);
		}

		// Four-frame cycle: at count 0 the flag is cleared, counts 1 and 2 just advance, and at
		// count 3 obstacleCount is reset to 0 only if no trigger enter or stay set the flag in the
		// meantime.
		if (blockCheckCount > 2)
		{
			if (!somethingBlocking)
			{
				obstacleCount = 0;
			}
			blockCheckCount = 0;
		}
		else if (blockCheckCount == 0)
		{
			somethingBlocking = false;
			blockCheckCount++;
		}
		else
		{
			blockCheckCount++;
		}

		// Zero remains the value for types that do not calculate ground quality; CheckTooltip
		// recomputes it again when the cursor is not over UI.
		groundQuality = 0;

		if (circle != null)
		{
			circle.SetPosition(CachedTransform.position);
		}

		if (BuildingType.calculateGroundQuality)
		{
			groundQuality = CalculateGroundQuality();
		}

		if (!WorldEventHandler.InputCursorOverUI.Get())
		{
			CheckTooltip();
		}

		// The corner order goes around the rectangle (right-back, right-front, left-front,
		// left-back), which BuildAreaCorners needs to form a valid polygon.
		BuildAreaCorner1 = CachedTransform.position + CachedTransform.rotation * offset + CachedTransform.right * halfWidth + -CachedTransform.forward * halfHeight;
		BuildAreaCorner2 = CachedTransform.position + CachedTransform.rotation * offset + CachedTransform.right * halfWidth + CachedTransform.forward * halfHeight;
		BuildAreaCorner3 = CachedTransform.position + CachedTransform.rotation * offset - CachedTransform.right * halfWidth + CachedTransform.forward * halfHeight;
		BuildAreaCorner4 = CachedTransform.position + CachedTransform.rotation * offset - CachedTransform.right * halfWidth + -CachedTransform.forward * halfHeight;

		BuildAreaCorners[0] = new Vector2(BuildAreaCorner1.x, BuildAreaCorner1.z);
		BuildAreaCorners[1] = new Vector2(BuildAreaCorner2.x, BuildAreaCorner2.z);
		BuildAreaCorners[2] = new Vector2(BuildAreaCorner3.x, BuildAreaCorner3.z);
		BuildAreaCorners[3] = new Vector2(BuildAreaCorner4.x, BuildAreaCorner4.z);

		nearestInsideCity = null;

		// Only the preview's centre is tested, and the first hall in list order that contains it
		// wins.
		for (int i = 0; i < GameBuildings.halls.Count; i++)
		{
			if (PolygonUtils.IsPointInPolygon(VectorUtils.ToVector2_XZ(CachedTransform.position), GameBuildings.halls [i].BorderPoints))
			{
				nearestInsideCity = GameBuildings.halls [i];
				break;
			}
		}

		if (nearestInsideCity != null)
		{
			insideCity = nearestInsideCity;
		}

		// Check if a cell object collides with the building.
		triggersCellObject = false;

		// Searches the containing cell and its neighbours. Only each cell object's spawn point is
		// tested against the footprint, and both loops stop at the first hit.
		var cell = ClusterManager2.Instance.GetCellContaining(CachedTransform.position);
		var cells = ClusterManager2.Instance.GetNeighbors(cell, true);
		foreach (var cell2 in cells)
		{
			foreach (var cellObject in cell2.cellObjects)
			{
				if (!ignoreCellObjectTypes.Contains(cellObject.gameType.entityType) && cellObject.gameType.virtualCellCollider && !cellObject.ignoreVirtualCellCollider)
				{
					bool inPolygon = PolygonUtils.IsPointInPolygon(new Vector2(cellObject.SpawnPosition.x, cellObject.SpawnPosition.z), BuildAreaCorners);

					if (inPolygon)
					{
						triggersCellObject = true;
						break;
					}
				}
			}

			if (triggersCellObject) break;
		}
	}

	protected virtual string GetGroundQualityText()
	{
		// Example: 6 falls to the second branch and shows the good text; each result is wrapped in
		// a colour tag closed by "[-]".
		if (groundQuality >= 8)
		{
			return "[46C32E]" + I2.Loc.ScriptLocalization.Get("menu/buildings/soil_quality/excellent") + "[-]";
		}
		else if (groundQuality >= 5)
		{
			return "[F09029]" + I2.Loc.ScriptLocalization.Get("menu/buildings/soil_quality/good") + "[-]";
		}

		return "[FF0000]" + I2.Loc.ScriptLocalization.Get("menu/buildings/soil_quality/bad") + "[-]";
	}

	protected virtual string GetTooltipText()
	{
		return string.Format(I2.Loc.ScriptLocalization.Get("buildings/messages/place"), BuildingType.TranslatedTitle);
	}

	protected virtual string GetTooltipDescText()
	{
		if (BuildingType.minDistanceToSameKind != 0f && IsNearSameKind())
		{
			return "[FF0000]" + I2.Loc.ScriptLocalization.Get("buildings/messages/blocked_same_kind") + "[-]";
		}

		return I2.Loc.ScriptLocalization.Get("buildings/messages/build_tip");
	}

	protected virtual int CalculateGroundQuality()
	{
		Vector3 bottomCorner = CachedTransform.position - BuildingAreaSize / 2f;
		Vector3 topCorner = CachedTransform.position + BuildingAreaSize / 2f;

		if (!ProceduralMap.IsInsideMapBoundaries(bottomCorner) || !ProceduralMap.IsInsideMapBoundaries(topCorner))
		{
			return 0;
		}

		int numScannedPoints = 0;
		int totalScore = 0;

		// The grid is axis aligned around the position and ignores rotation. An 8 by 8 area with
		// step 4 samples 2 by 2 = 4 points; textures 4, 4, 5 and any other score 11+11+10+0 = 32,
		// and 32/4 = 8.
		for (float x = bottomCorner.x; x < topCorner.x; x = x + GetGroundQualityScanStep())
		{
			for (float z = bottomCorner.z; z < topCorner.z; z = z + GetGroundQualityScanStep())
			{
				numScannedPoints++;

				int texture = TerrainUtils.GetMainTexture(new Vector3(x, 10, z));

				if (texture == 3)
				{
					totalScore = totalScore + 3;
				}
				else if (texture == 5)
				{
					totalScore = totalScore + 10;
				}
				else if (texture == 4)
				{
					totalScore = totalScore + 11;
				}
			}
		}

		// Integer division, clamped so any in-bounds result is at least 1; 0 is returned only for
		// out-of-map areas.
		return Mathf.Clamp(totalScore / numScannedPoints, 1, 10);
	}

	protected virtual float GetGroundQualityScanStep()
	{
		return 4f;
	}

	protected virtual bool IsNearSameKind()
	{
		// Only colliders on layer 10 within the minimum distance are considered; the first one
		// whose Building has the same entity type shows the circle and returns true.
		Collider[] hallColliders = Physics.OverlapSphere(CachedTransform.position, BuildingType.minDistanceToSameKind, 1 << 10);

		if (hallColliders.Length <= 0)
		{
			if (circle != null)
			{
				LightCircleManager.RemoveCircle(circle);
			}
			circle = null;
			return false;
		}

		foreach (var collider in hallColliders)
		{
			Building building = collider.GetComponent<Building>();

			if (building.entityType == BuildingType.entityType)
			{
				if (circle == null)
				{
					circle = LightCircleManager.AddCircle(CachedTransform.position, BuildingType.minDistanceToSameKind, 0, false);
				}
				return true;

			}
		}

		if (circle != null)
		{
			LightCircleManager.RemoveCircle(circle);
		}
		circle = null;

		return false;
	}

	public virtual void OnDrawGizmos()
	{
		// The first sphere uses whatever gizmo colour is current; each following sphere uses the
		// colour set just before it.
		Gizmos.DrawSphere(BuildAreaCorner1, 1f);
		Gizmos.color = Color.red;
		Gizmos.DrawSphere(BuildAreaCorner2, 1f);
		Gizmos.color = Color.yellow;
		Gizmos.DrawSphere(BuildAreaCorner3, 1f);
		Gizmos.color = Color.cyan;
		Gizmos.DrawSphere(BuildAreaCorner4, 1f);
	}
}
