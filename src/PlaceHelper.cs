/*
 * Building placement. Choosing a building type spawns a pooled ghost preview, which Update keeps
 * under the cursor at height 10 and turns with key and mouse input. Building spawns the real
 * building from the next template, charges its cost and clears the ground under the build area.
 * The methods come in CanStart/OnStart/CanStop/OnStop sets named after the ChooseEntity, Build and
 * Rotate events. They share entityTransform, the static ghostBuilding and choosenGameType. Build
 * and Rotate refuse to start unless ChooseEntity is active. While the preview is snapped to an
 * entity, Update does not move it.
 */
using System.Collections.Generic;
using DarkTonic.MasterAudio;

using ProCore;
using GameUtils;
using GameUtils.ObjectPool;

using PathologicalGames;
using UnityEngine;

using World;

public class PlaceHelper : BaseClass{

	/// <summary>
	/// These are scratch lists for the static ClearGroundArea. Each call fills them and clears them
	/// again before it returns.
	/// </summary>
	static List<CellObject2> cellObjectsToRemove = new List<CellObject2>();
	static List<GameEntity> gameEntityToRemove = new List<GameEntity>();

	GameEntity m_LastEntityBuilt;
	protected virtual GameEntity OnValue_LastEntityBuilt {
		get {return m_LastEntityBuilt;}
		set {m_LastEntityBuilt = value;}
	}
	
	GameEntity m_EntitySnaped;
	protected virtual GameEntity OnValue_EntitySnaped {
		get {return m_EntitySnaped;}
		set {m_EntitySnaped = value;}
	}

	bool m_CanEntitySnaped = true;
	protected virtual bool OnValue_CanEntitySnaped {
		get {return m_CanEntitySnaped;}
		set {m_CanEntitySnaped = value;}
	}

	/// <summary>
	/// This is the preview transform spawned from the ghost pool. Null means nothing is being
	/// placed, which makes Update do nothing and blocks Build.
	/// </summary>
	public Transform entityTransform;
	/// <summary>
	/// This is set in CanStart_ChooseEntity and cleared in OnStop_ChooseEntity.
	/// </summary>
	public static BuildingType choosenGameType;
	int choosenTemplateIndex;
	/// <summary>
	/// The pool name is kept so that OnStop_ChooseEntity despawns the preview into the pool it came
	/// from.
	/// </summary>
	string ghostPoolName;

	/// <summary>
	/// This is the cursor position when rotation began, and CanStop_Rotate restores it. While it is
	/// nonzero, Update skips one frame of cursor following and then resets it.
	/// </summary>
	Vector2 positionBeforeRotate;
	bool isRotating;
	/// <summary>
	/// This is the level yaw from the last mouse-aimed turn, reused for the next preview unless the
	/// type asks for zero rotation.
	/// </summary>
	Vector3 lastRotation;

	RaycastHit hit;
	
	float width;
	float halfWidth;
	
	float height;
	float halfHeight;

	bool hitLeft;
	bool hitRight;
	bool hitTop;
	bool hitBottom;
	
	BoxCollider cachedCollider;		
	/// <summary>
	/// The collider centre is scaled into world units on x and z, with y left at 0.
	/// </summary>
	Vector3 offset;

	LightCircle buildCircle;
	
	PlaySoundResult stompResult;

	/// <summary>
	/// This is the GhostBuilding component on the current preview; OnStop_ChooseEntity sets it back
	/// to null.
	/// </summary>
	public static GhostBuilding ghostBuilding;

	#region Unity

	void Update () {
		
		if(entityTransform == null) {
			return;
		}

		// A free preview that is not being rotated follows the surface point under the cursor at a
		// fixed height of 10.
		if(WorldEventHandler.EntitySnaped.Get() == null && isRotating == false) {

			// The first free frame after a rotation only clears the saved cursor position;
			// following resumes on the next frame.
			if( positionBeforeRotate != Vector2.zero){
				positionBeforeRotate = Vector2.zero;
			}
			else
			{
				entityTransform.transform.position = new Vector3(WorldEventHandler.InputSurfaceVector.Get().x,10,WorldEventHandler.InputSurfaceVector.Get().z);
		
				if(buildCircle != null) {
					buildCircle.transform.position = entityTransform.transform.position;
				}
			}
		}

		if(WorldEventHandler.EntitySnaped.Get() == null && isRotating == true) {
			
			// In 45-degree mode (Left Alt held, or the force45Degree setting at 1), releasing a
			// rotate key turns the preview by 45 degrees and rounds the yaw to a multiple of 45.
			// For example, 100 minus 45 gives 55, which rounds to 45.
			if(Input.GetKey(KeyCode.LeftAlt) || PlayerPrefs.GetInt("settings.controls.force45Degree",0) == 1){
				if(Input.GetKeyUp(SettingsManager.GetKey("settings.controls.building.rotate.left"))){
					entityTransform.Rotate(new Vector3(0,-45,0));
					Vector3 eul = entityTransform.eulerAngles;
                    eul.y = Mathf.Round(eul.y / 45.0f) * 45.0f;
					entityTransform.eulerAngles = eul;
					entityTransform.transform.position = new Vector3(WorldEventHandler.InputSurfaceVector.Get().x, 10, WorldEventHandler.InputSurfaceVector.Get().z);
					// Returning here keeps the smooth-rotation branches below from also turning
					// the preview this frame.
					return;
				}
			}
			
			if(Input.GetKey(KeyCode.LeftAlt) || PlayerPrefs.GetInt("settings.controls.force45Degree",0) == 1){
				if(Input.GetKeyUp(SettingsManager.GetKey("settings.controls.building.rotate.right"))){
					entityTransform.Rotate(new Vector3(0,45,0));
					Vector3 eul = entityTransform.eulerAngles;
                    eul.y = Mathf.Round(eul.y / 45.0f) * 45.0f;
					entityTransform.eulerAngles = eul;
					entityTransform.transform.position = new Vector3(WorldEventHandler.InputSurfaceVector.Get().x, 10, WorldEventHandler.InputSurfaceVector.Get().z);
					return;
				}
			}
				
			//slow rotation
			if(!Input.GetKey(KeyCode.LeftAlt) && PlayerPrefs.GetInt("settings.controls.force45Degree",0) != 1 && Input.GetKey(SettingsManager.GetKey("settings.controls.building.rotate.left"))
			|| Input.GetKeyUp(SettingsManager.GetKey("settings.controls.building.rotate.left"))){
				// Smooth mode turns the preview 1 degree per frame (10 × 0.01 × 10) while the key
				// is held. Because || binds looser than &&, it also turns once more on the frame
				// the key is released.
				entityTransform.Rotate(-Vector3.up * 10f * 0.01f * 10f);		
				entityTransform.transform.position = new Vector3(WorldEventHandler.InputSurfaceVector.Get().x, 10, WorldEventHandler.InputSurfaceVector.Get().z);
			}
			else if(!Input.GetKey(KeyCode.LeftAlt) && PlayerPrefs.GetInt("settings.controls.force45Degree",0) != 1 && Input.GetKey(SettingsManager.GetKey("settings.controls.building.rotate.right"))
			|| Input.GetKeyUp(SettingsManager.GetKey("settings.controls.building.rotate.right"))){
				entityTransform.Rotate(Vector3.up * 10f * 0.01f * 10f);
				entityTransform.transform.position = new Vector3(WorldEventHandler.InputSurfaceVector.Get().x, 10, WorldEventHandler.InputSurfaceVector.Get().z);
				
			}
			else if(!Input.GetKey(KeyCode.LeftAlt) && Input.GetMouseButton(2)){
				//LookAt
				entityTransform.LookAt(WorldEventHandler.InputSurfaceVector.Get());
				// The middle mouse button aims the preview at the cursor. Unless snapping is
				// cancelled, the yaw is rounded to 45 degrees; for example, 130 becomes 135.
				if (!WorldEventHandler.InputCancelSnap.Get()){
					Vector3 eul = entityTransform.eulerAngles;
					eul.y = Mathf.Round(eul.y / 45.0f) * 45.0f;
					entityTransform.eulerAngles = eul;
				}
				// The pitch and roll left by LookAt are zeroed so the preview stays level, and the
				// yaw is kept for the next preview.
				Vector3 euler =  entityTransform.eulerAngles;
				euler.x = 0;
				euler.z = 0;
				lastRotation = euler;
				entityTransform.rotation = Quaternion.Euler(euler);
			}
		}	
	}
	
	#endregion

	#region BuildEvent
	
	protected virtual bool CanStart_Build()
	{
		if(entityTransform == null)
		{
			return false;
		}
		
		if(WorldEventHandler.InputCursorOverUI.Get())
		{
			return false;
		}
		
		// Building only starts when the current screen input vector equals the one stored as the
		// rotate trigger.
		if(WorldEventHandler.InputScreenVector.Get() != WorldEventHandler.InputRotateTriggerVector.Get())
		{
			return false;
		}
		
		if(WorldEventHandler.ChooseEntity.Active == false)
		{
			return false;
		}
		
		return true;
	}

	protected virtual void OnStart_Build()
	{
		//halls are unique
		if (ghostBuilding is GhostHall){
			WorldEventHandler.Build.Active = false;
			return;
		}

		// Templates are used in turn. For example, with 3 templates and lastTemplate 2, the index
		// becomes 3, which wraps to 0, and the ghost stores 0 for the next build.
		choosenTemplateIndex = ghostBuilding.lastTemplate + 1;

		if(choosenTemplateIndex >= ghostBuilding.BuildingType.templates.Length) {
			choosenTemplateIndex = 0; 
		}
		ghostBuilding.lastTemplate = choosenTemplateIndex;
		Transform buildingTransform = PoolManager.Pools[choosenGameType.templates[choosenTemplateIndex].PrefabPoolName].Spawn(choosenGameType.templates[choosenTemplateIndex].Prefab, entityTransform.position, entityTransform.rotation);
		Building building = buildingTransform.GetComponent<Building>();


		if(choosenGameType != null) {
			
			// Buildings other than halls are linked to the entity id of the city the ghost is
			// inside.
			if(!(building is Hall)) {
				building.linkedMainBuildingEntityId = ghostBuilding.insideCity.EntityId;
			}

			building.templateIndex = choosenTemplateIndex;
		
			// The building keeps its prefab's x and z rotation offset and takes only the yaw from
			// the preview.
			Vector3 euler = building.rotationOffset;
			euler.y = entityTransform.eulerAngles.y;
			
			buildingTransform.rotation = Quaternion.Euler(euler);
		
			// In editor mode, or for types that build up instantly, the building starts fully
			// built at progress 100.
			if(WorldEventHandler.EditorMode.Get() || choosenGameType.instantBuildup) {
				building.BuildProgress = 100;
			}

			ghostBuilding.OnStartBuild (building);

			WorldEventHandler.EntitySnaped.Set(null); 
			WorldEventHandler.LastEntityBuilt.Set(building); 
		}
		
		// A pooled CellObject2 is claimed for this type, template, pose and the biome at the
		// preview's position, and the building is placed in it.
		CellObject2 cellObject = ListObjectPool<CellObject2>.Claim().Initialize(choosenGameType, 1, choosenTemplateIndex, entityTransform.position, entityTransform.rotation, ProceduralMap.Instance.GetBiomByPoint(entityTransform.position),true);
		cellObject.Place(building);

		// Crop fields are charged per field cell. For example, a cost of 5 on a 3 × 4 field
		// charges 60; every other type pays the cost once.
		if(choosenGameType.entityType == EntityType.CropField){
			GhostField ghost = (GhostField)ghostBuilding;
			GameManager.Money -= choosenGameType.costsforBuildUp * (ghost.fieldHeight * ghost.fieldWidth);
		}else{
			GameManager.Money -= choosenGameType.costsforBuildUp;
		}

		stompResult = MasterAudio.PlaySound3DAtTransform("buildingstomp",buildingTransform);
		// Any link in the sound result may be null. When all are present, the stomp sound is made
		// non-spatial with spatialBlend 0.
		if(stompResult != null && stompResult.ActingVariation != null && stompResult.ActingVariation.VarAudio != null)
		{
		    stompResult.ActingVariation.VarAudio.spatialBlend = 0f;
		}

		// Removable objects and entities inside the preview's build-area polygon are cleared, but
		// the new cell object is kept.
		ClearGroundArea(cellObject, ghostBuilding.CachedTransform.position, ghostBuilding.BuildAreaCorners);
		
		WorldEventHandler.Build.Active = false;
	}

	/// <summary>
	/// Works on the x–z plane inside the corner polygon. First it unregisters cell objects with
	/// removeWhenBuildAt set that lie in the cell containing position or its neighbours, except co.
	/// Then it deletes every non-null game entity that lies inside the polygon, except Cash.
	/// Candidates are collected first and removed after the scans, so no collection is changed
	/// while it is being walked.
	/// </summary>
	public static void ClearGroundArea(CellObject2 co, Vector3 position, Vector2[] corners)
	{
		//remove Cellobjects
		List<ClusterCell2> clusterCells = new List<ClusterCell2>(ClusterManager2.Instance.GetNeighbors(ClusterManager2.Instance.GetCellContaining(position),true));
		for(int i = 0; i < clusterCells.Count; i++) {
			for(int j = 0; j < clusterCells[i].cellObjects.Count; j++) {
				if(clusterCells[i].cellObjects[j] != co && clusterCells[i].cellObjects[j].gameType.removeWhenBuildAt == true) {
					Vector3 tmpSpawnPosition = clusterCells[i].cellObjects[j].SpawnPosition;
					// Spawn positions are tested as (x, z) points against the corner polygon.
					if(PolygonUtils.IsPointInPolygon(new Vector2(tmpSpawnPosition.x, clusterCells[i].cellObjects[j].SpawnPosition.z), corners)) {
						cellObjectsToRemove.Add(clusterCells[i].cellObjects[j]);
					}
				}
			}
		}
		
		//remove
		for(int i = 0; i < cellObjectsToRemove.Count; i++) {
			cellObjectsToRemove[i].UnregisterObject();
		}
		cellObjectsToRemove.Clear();
		
		//remove Gameentity
		using(Dictionary<int, GameEntity>.Enumerator enumerator = GameObjects.Objects.GetEnumerator())
		{
			while(enumerator.MoveNext())
			{
			    var keyValue = enumerator.Current;
	
			    // Null entries and Cash entities are never removed.
			    if(keyValue.Value == null) {
				        continue;
				    }
				    
				    if(keyValue.Value is Cash) {
					        continue;
					    }
			    
				    Vector3 tmpCachedPosition = keyValue.Value.CachedTransform.position;
				    
				    if(PolygonUtils.IsPointInPolygon(new Vector2(tmpCachedPosition.x, keyValue.Value.CachedTransform.position.z), corners)) {
					        gameEntityToRemove.Add(keyValue.Value);
					    }
			
			}
		}
		
		for(int i = 0; i < gameEntityToRemove.Count; i++) {
			if(gameEntityToRemove[i] != null) {
				gameEntityToRemove[i].Delete();
			}
		}
		gameEntityToRemove.Clear();
	}
	
	protected virtual void OnStop_Build()
	{
	}
	
	#endregion


	#region ChooseEntityEvent
		
	protected virtual bool CanStart_ChooseEntity()
	{
		// The event argument must be a BuildingType; otherwise this cast throws.
		BuildingType gameType = (BuildingType)WorldEventHandler.ChooseEntity.Argument;
		
		//Hall uses predifined template
		if(gameType.entityType == EntityType.Hall) {
			// Halls are accepted even while a preview exists. They skip the unlock check and do
			// not set choosenGameType.
			return true;
		}
		
		//dont allow choose new entity while old one is still active
		if(entityTransform != null) {
			return false;
		}
		
		//Check level
		if(!gameType.isUnlocked())
		{
			return false;
		}
	
		// The type is set only on success, so the handlers that follow read the type just
		// accepted.
		choosenGameType = gameType;
	
		return true;		
	}
	
	protected virtual bool CanStop_ChooseEntity()
	{
		// With drag-and-drop enabled, choosing only stops when the screen input equals the cancel
		// input. A missing setting reads as 0.
		if(PlayerPrefs.GetInt("settings.controls.allowdragdrop") == 1){
			if(WorldEventHandler.InputScreenVector.Get() != WorldEventHandler.InputCancelVector.Get()) {
				return false;
			}
		}

		if(WorldEventHandler.Rotate.Active)
		{
			return false;
		}
		
		if(entityTransform == null) {
			return false;
		}
		
		return true;
	}

	protected virtual void OnStart_ChooseEntity()
	{
		lastRandom = -1;

		// A type with a single template always uses template 0. Otherwise the current index is
		// kept; OnStop_ChooseEntity resets it to 0.
		if(choosenGameType.templates.Length == 1) {
			choosenTemplateIndex = 0;
		}
		
		ghostPoolName = ((BuildingTemplate)choosenGameType.templates[choosenTemplateIndex]).GhostPrefabPoolName;
		entityTransform = PoolManager.Pools[ghostPoolName].Spawn(((BuildingTemplate)choosenGameType.templates[choosenTemplateIndex]).GhostPrefab);

		// A new preview starts either unrotated or with the last mouse-aimed yaw.
		entityTransform.rotation = choosenGameType.zeroRotationOnBuildSelection?Quaternion.identity:Quaternion.Euler(lastRotation);
		
		GhostEntity ghostEntity = entityTransform.GetComponent<GhostEntity>();
		ghostBuilding = (GhostBuilding)ghostEntity;

		ghostEntity.RegisterMethods();
	
		cachedCollider = entityTransform.GetComponent<BoxCollider>();

		// For example, scale x 2 and collider size x 5 give a width of 10 and a halfWidth of 5.
		width = entityTransform.localScale.x * cachedCollider.size.x;
		halfWidth = width / 2f;
		
		height = entityTransform.localScale.z * cachedCollider.size.z;
		halfHeight = height / 2f;
		
		offset = new Vector3(cachedCollider.center.x * entityTransform.localScale.x, 0, cachedCollider.center.z * entityTransform.localScale.z);

		// Any old circle is removed before a new one is added at the preview with the type's
		// cruisingRadius, so only one build circle is kept.
		if(choosenGameType.showCircleOnBuildUp) {

			if(buildCircle != null) {
				LightCircleManager.RemoveCircle(buildCircle);
				buildCircle = null;
			}

			buildCircle = LightCircleManager.AddCircle(entityTransform.position, choosenGameType.cruisingRadius, 0, false);
		}		
	}

	protected virtual void OnStop_ChooseEntity()
	{
		// The city circle is removed, and the ghost forgets the city it was inside.
		if(ghostBuilding.cityCircle != null) {
			LightCircleManager.RemoveCircle(ghostBuilding.cityCircle);
			ghostBuilding.cityCircle = null;
			ghostBuilding.insideCity = null;
		}

		if(buildCircle != null) {
			LightCircleManager.RemoveCircle(buildCircle);
			buildCircle = null;
		}
		
		
		// The preview is returned to the pool it was spawned from.
		PoolManager.Pools[ghostPoolName].Despawn(entityTransform);
		
		// Clearing these makes Update do nothing and lets CanStart_ChooseEntity accept a new type.
		entityTransform = null;
		choosenGameType = null;
		ghostBuilding = null;
		choosenTemplateIndex = 0;
		
		WorldEventHandler.EntitySnaped.Set(null); 
	}

	#endregion

	#region RotateBuildingEvent
	protected virtual bool CanStart_Rotate()
	{
		if(WorldEventHandler.InputCursorOverUI.Get()) {
			return false;
		}

		if(WorldEventHandler.ChooseEntity.Active == false) {
			return false;
		}

		// A ghost that reports it cannot rotate blocks rotation. With no ghost, rotation is
		// allowed.
		if(ghostBuilding != null && !ghostBuilding.CanRotate()) {
			return false;
		}

		return true;
	}
	
	protected virtual bool CanStop_Rotate()
	{
		// Unless a rotate key was just released, the cursor goes back to where it was when
		// rotation began. Stopping is always allowed.
		if(!Input.GetKeyUp(SettingsManager.GetKey("settings.controls.building.rotate.left")) && !Input.GetKeyUp(SettingsManager.GetKey("settings.controls.building.rotate.right"))) {
			ProMouse.Instance.SetCursorPosition((int)positionBeforeRotate.x, (int)positionBeforeRotate.y);
		}
		return true;
	}

	protected virtual void OnStart_Rotate()
	{
		// The cursor is saved so CanStop_Rotate can restore it. isRotating switches Update from
		// following the cursor to rotating the preview.
		positionBeforeRotate = ProMouse.Instance.GetLocalMousePosition();
		
		isRotating = true;
	}

	protected virtual void OnStop_Rotate()
	{
		isRotating = false;
	}

	#endregion

	
	int lastRandom = -1;
}
