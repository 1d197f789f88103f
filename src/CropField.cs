/*
 * Runs a farm field as a grid of pooled crop tiles, with one work position per tile, and grows
 * each planted tile through levels over time. OnPlaced scales the field, finishes it at once and,
 * unless the field was loaded, calls SetupTiles, which fills both the tiles list and the cropTiles
 * map. Every later lookup goes through cropTiles by a work position's transform, so the two must
 * stay in step. CropCheck advances growth and clears it when winter begins. FindEmptyField and
 * FindHarvest scan the same positions for planting spots and for ground stacks to carry away.
 */
using UnityEngine;
using System.Collections.Generic;
using GameUtils;
using PathologicalGames;

public class CropField : Building {
	/// <summary>
	/// Compared with the tag of an overlap hit to tell that a resource stack lies on a tile.
	/// </summary>
	private const string resStackTag = "ResourceStack";
	public CropType cropType;
	public int fieldWidth;
	public int fieldHeight;
	public Vector2 tileSize = new Vector2(3,3);
	/// <summary>
	/// Keyed by each spawned tile transform, which is also the positionTransform of that tile's
	/// work position; indexing with any other transform throws.
	/// </summary>
	public Dictionary<Transform, CropFieldTile> cropTiles = new Dictionary<Transform, CropFieldTile>();
	/// <summary>
	/// Scratch list used while building workPositions; it is copied into the array and then
	/// cleared.
	/// </summary>
	private List<BuildingWorkPosition> wpList = new List<BuildingWorkPosition>();
	/// <summary>
	/// One-slot buffer for OverlapSphereNonAlloc, so each query stores at most one collider.
	/// </summary>
	private Collider[] objectsOnGround = new Collider[1];
	protected List<Transform> tiles = new List<Transform>();

	
	/// <summary>
	/// Cost grows with the field's area. Example: a 3x4 field with costsInOperation 2, jobs present
	/// and 2 assigned slots gives -(2*12 + 2*10*2) = -64. Out of service or with no assigned slot
	/// it is -(costsOutOfService*12).
	/// </summary>
	public override int BuildingBalance
	{
		get{	
			int surface = fieldWidth * fieldHeight;
			
			if ( IsOutOfService || HasNoAssignedJobSlot() )
			{
				return BuildingType.costsOutOfService * surface * -1;
			}
			if (jobs.Length > 0)
			{
				return ((BuildingType.costsInOperation * surface) + (BuildingType.costsInOperation*10 * AmountOfAssignedJobSlots()))*-1;
			}
			return BuildingType.costsInOperation * surface * -1;
		}
	}
	
	public override BoxCollider BuildingAreaCollider
	{
		get{
			// Looked up once from the child line renderer and cached in areaCollider.
			if ( areaCollider == null)
			{
				areaCollider = GetComponentInChildren<BuildingAreaLineRenderer>().buildingAreaCollider;
			}
			return areaCollider;
		}
	}
	
	public override void OnPlaced ()
	{
		base.OnPlaced ();
		// Scaling runs before tile spawning; fields flagged as loaded skip SetupTiles here.
		SetFieldSize();
		// Finish Building with no time
		InstantFinishBuilding();
		if(!loaded)
			SetupTiles();
	}
	
	
	public void SetupTiles()
	{
		cropTiles.Clear();
		
		// Spawn Tiles
		for (int i = 0; i < fieldWidth*fieldHeight; i++)
		{
			Transform tile = PoolManager.Pools["Objects"].Spawn("CropTile");
			tiles.Add(tile);
			cropTiles.Add(tile, tile.GetComponent<CropFieldTile>());
		}
		
		// Tiles are walked column by column, so tile q sits at column b and row t with q =
		// b*fieldHeight + t.
		int q =0;
		for (int b = 0; b < fieldWidth; b++)
		{
			for (int t = 0; t < fieldHeight; t++)
			{
				CropFieldTile cropTile = tiles[q].GetComponent<CropFieldTile>(); 
				cropTile.SetTile(b,t, fieldWidth, fieldHeight);
				// Offsets are centred on the field origin. With width 3 and tile size 3 the x
				// offsets are 0, 3 and 6, minus 1.5*2, giving -3, 0 and 3. Tiles are lifted 0.01
				// above the origin.
				tiles[q].position = CachedTransform.position + new Vector3(tileSize.x * b, 0, tileSize.y * t) + new Vector3(0,0.01f,0) - new Vector3(tileSize.x/2,0,0)*(fieldWidth-1) - new Vector3(0,0,tileSize.y/2)*(fieldHeight-1);
				tiles[q].rotation = CachedTransform.rotation;
				// The offsets above are in unrotated space, so each point is then turned around
				// the field centre by the field's Euler angles.
				tiles[q].position = VectorUtils.RotatePointAroundPivot(tiles[q].position, CachedTransform.position, CachedTransform.eulerAngles);
			
				wpList.Add(new BuildingWorkPosition(this, tiles[q]));
				q++;
			}
		}
		
		// workPositions keeps the same order as tiles.
		workPositions= wpList.ToArray();
		wpList.Clear();
	}
	
	/// <summary>
	/// Plants only on an empty position (loadStep 0), at level 1, using the field's current
	/// cropType.
	/// </summary>
	public void PlantCrop(BuildingWorkPosition wp)
	{
		if(wp.loadStep == 0)
		{
			wp.loadStep = 1;
			cropTiles[wp.positionTransform].cropType = cropType;
			cropTiles[wp.positionTransform].SetCropLevel(wp.loadStep);
		}
	}
	
	
	public void CropCheck()
	{
		if(cropTiles.Count == 0) return;
		
		

		// Reset Crops on Winter
		if(GameWeather.Instance.season == GameWeather.Season.Winter && GameWeather.Instance.lastSeason != GameWeather.Season.Winter)
		{
			// Winter has just begun (the last season was not winter), so every tile's crop models
			// are hidden and all growth counters return to 0.
			for (int c = 0; c < tiles.Count; c++)
			{
				cropTiles[tiles[c]].ResetCrops();
			}
			foreach (BuildingWorkPosition wp in workPositions)
			{
				wp.loadStep = 0;
				wp.workStep = 0;
			}
		}
		
		// Planted tiles at levels 1 to 5 gain groundQuality per check and step up one level at
		// 3600. With quality 6 a level takes 600 checks. Level 6 is the last one reached, and
		// SetCropLevel shows it with the level-5 model.
		foreach (BuildingWorkPosition wp in workPositions)
		{
			if(cropTiles[wp.positionTransform].cropType != CropType.None)
			{
				if(wp.loadStep >= 1 && wp.loadStep <= 5)
					wp.workStep+=groundQuality;
				
				if(wp.workStep >= 3600 && wp.loadStep >= 1  && wp.loadStep <= 5)
				{
					wp.loadStep++;
					cropTiles[wp.positionTransform].SetCropLevel(wp.loadStep);
					wp.workStep = 0;
				}
			}
		}
	}

	/// <summary>
	/// Throws if the transform is not one of this field's tiles.
	/// </summary>
	public CropType GetCropTypeOfTile(Transform tileTransform)
	{
		return cropTiles[tileTransform].cropType;
	}
	
	/// <summary>
	/// Affects only later plantings; tiles already planted keep their own cropType.
	/// </summary>
	public void ChangeCrop(CropType cType)
	{
		cropType = cType;
	}
	
	/// <summary>
	/// Redraws one tile from its work position's current loadStep.
	/// </summary>
	public void UpdateCropTile(BuildingWorkPosition wp)
	{
		cropTiles[wp.positionTransform].SetCropLevel(wp.loadStep);
	}

	/// <summary>
	/// Redraws every tile from its work position's loadStep.
	/// </summary>
	public void UpdateCropTiles()
	{
		foreach (BuildingWorkPosition wp in workPositions)
		{
			cropTiles[wp.positionTransform].SetCropLevel(wp.loadStep);
		}
	}
	
	/// <summary>
	/// Returns the first position that is not occupied, is unplanted and has no resource stack
	/// within 1.5 on layer 28. Returns null in winter, when the field's cropType is None, or when
	/// no such position exists.
	/// </summary>
	public BuildingWorkPosition FindEmptyField()
	{
		
		if (!IsCropSeason())
			return null;
	
		foreach (BuildingWorkPosition wp in workPositions)
		{
			if(!wp.OccupiedWithEntity && wp.loadStep == 0 && cropType != CropType.None)
			{
				// The mask 1 << 28 limits the query to layer 28.
				if(Physics.OverlapSphereNonAlloc( wp.positionTransform.position, 1.5f, objectsOnGround, 1 << 28) > 0f)
				{
					bool skip = false;
					for (int i=0; i < objectsOnGround.Length; i++)
					{
						if(objectsOnGround[i] == null)
							continue;

						if(objectsOnGround[i].gameObject.tag == resStackTag){		
							skip = true;
							break;
						}
					}
					if(skip)
						continue;
				}
				
				return wp;
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// Looks at unplanted positions with a stack on the ground. For the first stack that came from
	/// the ground, has a free transport and has a reachable storage, it claims the transport for
	/// the human, points it at that storage and returns true. Humans already carrying something get
	/// false.
	/// </summary>
	public bool FindHarvest(Human human)
	{
		if(human.HasTransport)
			return false;
		
		foreach (BuildingWorkPosition wp in workPositions)
		{
			if(!wp.OccupiedWithEntity && wp.loadStep == 0 && cropType != CropType.None)
			{
				if(Physics.OverlapSphereNonAlloc( wp.positionTransform.position, 1.5f, objectsOnGround, 1 << 28) > 0f)
				{
					for (int i=0; i < objectsOnGround.Length; i++)
					{
						if(objectsOnGround[i] == null)
							continue;

						if(objectsOnGround[i].gameObject.tag == resStackTag){		
							ResourceStackBaker rsb = objectsOnGround[i].gameObject.GetComponent<ResourceStackBaker>();
							
							if(rsb != null && rsb.fromGround ){
								GameTransport transport = GameTransports.GetTransportByGroundId(rsb.id);
								
								if(transport != null && !transport.Occupied )
								{
									var storage = LaborerFindTransport.FindNearestToStorage(human, transport);
									if(storage != null)
									{
										transport.Occupied = true;
										transport.OccupiedBy = human;
										transport.ToEntityId = storage.EntityId;
										human.currentTransport = transport;
										return true;
									}
								}
							}
						}
					}
				}
			}
		}


		return false;
	}
	
	
	public override void Select()
	{
		// Selection shows the area outline in the select colour; ShowIsBlocking reuses the same
		// outline in the deny colour.
		lineRenderer.gameObject.SetActive(true);
		lineRenderer.LineColor =  GameManager.Instance.areaBgSelectColor;
	}

	public override void DeSelect()
	{
		lineRenderer.gameObject.SetActive(false);
	}
	
	public override void ShowIsBlocking()
	{
		lineRenderer.gameObject.SetActive(true);
		lineRenderer.LineColor = GameManager.Instance.areaBgDenyColor;
	}

	public override void HideIsBlocking()
	{
		lineRenderer.gameObject.SetActive(false);
	}
	
	public void SetFieldSize()
	{
		// The scale matches the grid size: 4x2 tiles of size 3 give a scale of 12 x 1 x 6.
		CachedTransform.localScale = new Vector3( tileSize.x * fieldWidth, 1,tileSize.y * fieldHeight);
	}
	
	public override void OnTooltip(bool show)
	{
		if (show)
		{
			GameTooltip.Show(gameObject, BuildingType.TranslatedTitle + " (" + fieldWidth + "x" + fieldHeight + ")", string.Empty);
		}else{
			GameTooltip.Hide(false);
		}
	}
	
	/// <summary>
	/// Potatoes map to spring, wheat to summer, and corn and any other crop to fall.
	/// </summary>
	public static GameWeather.Season GetCropSeason(CropType type)
	{
		if (type == CropType.Potatoes)
			return GameWeather.Season.Spring;

		if (type == CropType.Corn)
			return GameWeather.Season.Fall;

		if (type == CropType.Wheat)
			return GameWeather.Season.Summer;
		
		return GameWeather.Season.Fall;
	}
	
	/// <summary>
	/// Any season except winter counts, whatever the crop type.
	/// </summary>
	public bool IsCropSeason()
	{
		if (GameWeather.Instance.season == GameWeather.Season.Winter)
			return false;
		
		return true;
	}
	
	protected override void OnTooltipUpdate()
	{
		GameTooltip.Show(gameObject, BuildingType.TranslatedTitle + " (" + fieldWidth + "x" + fieldHeight + ")", string.Empty);
	}
	
	protected override void OnDespawned()
	{
		base.OnDespawned();
		
		// Crop models are hidden before each tile goes back to the pool, so a respawned tile
		// starts bare. Both collections are then emptied.
		for (int c = 0; c < tiles.Count; c++)
		{
			cropTiles[tiles[c]].ResetCrops();
			PoolManager.Pools["Objects"].Despawn(tiles[c],string.Empty,true,true);
		}
		
		tiles.Clear();
		cropTiles.Clear();
	}
}
