/*
 * Tracks one pooled world object (nature, animal or human) that belongs to a cluster cell and
 * normally has a spawned scene instance only while it lies inside the camera circle. Initialize
 * fills the per-object state and registers the object with the cell at its position.
 * CheckVisibility queues it with ClusterManager2 for activation or removal. Activate spawns the
 * prefab from a pool and applies LOD and biome materials, Place binds the GameEntity component,
 * and Deactivate copies the instance pose back and despawns it. Static dictionaries shared by all
 * objects cache LOD components, entity components and which templates already have biome material
 * clones.
 */
using System.Collections.Generic;
using System.Linq;
using GameUtils;
using GameUtils.ObjectPool;

using UnityEngine;
using PathologicalGames;

public class CellObject2 : IPooledObject {
	public GameEntityType gameType;
	public int startFillAmount = 0;
	public int[] fillAmounts = new int[0];
	public int templateIndex = 0;
	/// <summary>
	/// Humans index the global human template table, other types their own templates. An
	/// out-of-range index is reset to 0 and written back, so later reads stay on template 0.
	/// </summary>
	public GameEntityTypeTemplate Template {
		get {
			if(gameType is HumanType) {
				if(templateIndex >= GameCreatures.gc.humanTemplates.Length) {
					templateIndex = 0;
				}
				return GameCreatures.gc.humanTemplates[templateIndex];
			}
			else {
				if(templateIndex >= gameType.templates.Length) {
					templateIndex = 0;
				}
				return gameType.templates[templateIndex];
			}
		}
	}
	private Vector3 spawnPosition;
	/// <summary>
	/// The getter returns the live instance's current position for non-nature objects, so moved
	/// objects are tracked. Nature types always report the stored position. The setter only stores.
	/// </summary>
	public Vector3 SpawnPosition { 
		get {
			if(!(gameType is NatureType) && spawnInstance != null) {
				return spawnInstance.transform.position;
			}
			else {
				return spawnPosition;
			}
		}
		set {
			spawnPosition = value;
		}
	}
	private Quaternion spawnRotation;
	/// <summary>
	/// Unlike SpawnPosition, any live instance overrides the stored rotation, whatever the type.
	/// </summary>
	public Quaternion SpawnRotation {
		get {
			if(spawnInstance != null) {
				return spawnInstance.transform.rotation;
			}
			else {
				return spawnRotation;
			}
		}
		set {
			spawnRotation = value;
		}
	}
	public int lol = 0;
	public Biome biom;
	public ClusterCell2 cell;
	public int destroyCount = 0;
	public bool IsInAddList = false;
	public bool IsInRemoveList = false;
	public bool IsActive = false;
	public Transform spawnInstance;
	public GameEntity gameEntity;
	public int GameEntityId = -1;
	public bool hidden = false;
	public bool IsReleased { get; set; }
	public bool bake = false;
	public bool placeWhenActive = false;
	public bool disableDeactivation = false;
	public bool bakedOnce = false;
	public bool ignoreVirtualCellCollider = false;
	public float CreationTime = 0;
	public float growTime = 0;
	public float lastGrowTime = 0;

	/// <summary>
	/// True when the template is rendered through Graphics.DrawMesh instead of a spawned instance.
	/// Objects with deactivation disabled are never drawn this way.
	/// </summary>
	public bool IsDrawMesh {
		get {
			if(disableDeactivation) {
				return false;
			}
			return Template.DrawMesh;
		}
	}

	public bool IsVisible {
		get {
			if(VectorUtils.PointInRadius(ClusterCamera.Instance.CirclePosition, ClusterCamera.Instance.radius, SpawnPosition)) {
				return true;
			}
			return false;
		}
	}
	//for animals
	public int maxHerdSize = 0;
	public int currentHerdSize = 0;
	public string herdId = string.Empty;
	public bool isLeader = false;
	/// <summary>
	/// The order matters. templateIndex is fixed before Template is first read, and SpawnPosition
	/// is set before RegisterObject looks up the containing cell.
	/// </summary>
	public CellObject2 Initialize(GameEntityType gT, int fillAmount, int tIndex, Vector3 position, Quaternion rotation, Biome b, bool bakeThis = false, bool placeOnActive = false) {
		gameType = gT;
		templateIndex = tIndex;
		// For saves of game version 48 or older, the stored index picks from the HumanType's own
		// templates. It is converted to the index GetHumanTemplateIdx returns for that template,
		// the kind of index Template reads from the global human table.
		if(GUIManager.LoadingGame && LoadSaveManager.SaveGameGameVersion <= 48) {
			HumanType ht = GameCreatures.GetHumanTypeByEntityType(gameType.entityType);
			if(ht != null) {
				if(templateIndex >= ht.templates.Length) {
					templateIndex = 0;
				}
				templateIndex = GameCreatures.GetHumanTemplateIdx((HumanTemplate)ht.templates[templateIndex]);
			}
		}
		startFillAmount = fillAmount;
		SpawnPosition = position;
		spawnRotation = rotation;
		biom = b;
		bake = bakeThis;
		placeWhenActive = placeOnActive;
		disableDeactivation = Template.disableDeactivation;

		if(gameType is NatureType) {
			NatureTemplate nt = (NatureTemplate)Template;
			// There is one slot per template fill amount.
			fillAmounts = new int[nt.fillAmounts];
			// Stone mines empty the first (count - start) slots and fill the rest with the
			// default. For example, count 5 and start 2 leave slots 0-2 at 0 and slots 3-4 at
			// defaultFillAmount. Other nature types put startFillAmount in every slot.
			if(gameType.entityType == EntityType.StoneMine) {
				for(int i = 0; i < fillAmounts.Length; i++) {
					if(i < nt.fillAmounts - startFillAmount) {
						fillAmounts[i] = 0;
					}
					else {
						fillAmounts[i] = nt.defaultFillAmount;
					}
				}
			}
			else {
				for(int i = 0; i < fillAmounts.Length; i++) {
					fillAmounts[i] = startFillAmount;
				}
			}
		} 
		else if (gameType is AnimalType) {
			// Animals keep a single slot.
			fillAmounts = new int[1];
			fillAmounts[0] = startFillAmount;
		}
		RegisterObject();
		
		return this;
	}
	
	/// <summary>
	/// A growTime of 0 means the object is grown at once. Otherwise elapsed time over growTime must
	/// reach 1: created at 10 with growTime 20, it counts as grown from in-game time 30 on.
	/// </summary>
	public bool Grown() {
		if(growTime == 0) {
			return true;
		}
		if(Mathf.Clamp((GameManager.InGameTimeGone-CreationTime)/growTime,0f,1f) == 1) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Returns the bound entity, spawning and placing on demand. The disableDeactivate argument
	/// overwrites the stored flag on every call that returns an entity. Returns null when Activate
	/// spawns nothing, for example when gameType is null.
	/// </summary>
	public GameEntity GetEntity(bool disableDeactivate = false) {
		if(gameEntity != null) {
			disableDeactivation = disableDeactivate;
			return gameEntity;
		}
		if(spawnInstance == null) {	
			Activate();
		}
		if(spawnInstance != null) {
			if(!placedOnce || gameEntity == null) {
				Place();
			}
			disableDeactivation = disableDeactivate;
			return gameEntity;
		}
		return null;
	}

	/// <summary>
	/// Avoids repeated GetComponent calls per transform. This class only adds entries.
	/// </summary>
	public static Dictionary<Transform, GameEntity> cachedInstanceToGameEntity = new Dictionary<Transform, GameEntity>();

	public void Place() {
		if(!cachedInstanceToGameEntity.ContainsKey(spawnInstance)) {
			cachedInstanceToGameEntity.Add(spawnInstance, spawnInstance.GetComponent<GameEntity>());
		}
		Place(cachedInstanceToGameEntity[spawnInstance]);
	}

	/// <summary>
	/// When no instance exists yet, the supplied entity's transform is adopted and the LOD and
	/// material setup that Activate would do runs here. CheckActivation then sets IsActive from the
	/// camera circle. Afterwards the entity and this object are linked both ways, and an id is
	/// generated only once.
	/// </summary>
	public void Place(GameEntity entity) {
		if(spawnInstance == null) {
			spawnInstance = entity.RawCachedTransform;
			CachedLod();
			for(int i = 0; i < cachedInstanceLods[spawnInstance.GetInstanceID()].Count; i++) {
				cachedInstanceLods[spawnInstance.GetInstanceID()][i].SetLod(ClusterManager2.currentLodIdx);
			}
			if(!bake) {
				CheckBiomMaterial();
				SetBiomMaterials(biom);
			}
			CheckActivation();
		}
		gameEntity = entity;
		gameEntity.templateIndex = templateIndex;
		if(gameEntity.EntityId == -1) {
			gameEntity.EntityId = UniqueID.GenerateUniqueID();
		}
		GameEntityId = gameEntity.EntityId;
		gameEntity.cellObject2 = this;
		gameEntity.lol = lol;
		// The entity's type wins, so gameType is replaced to match it.
		if(gameEntity.entityType != gameType.entityType) {
			gameType = GameManager.GetGameTypeFromEntityType(gameEntity.entityType);
		}
		// The stored fill amounts are pushed into the nature entity so it shows its current
		// amounts.
		if(gameType is NatureType) {
			((Nature)gameEntity).SetAmounts(fillAmounts);
		}
		// Templates that keep the GameObject active on despawn only hide renderers, so the
		// renderers must be shown again here.
		if(!Template.deactivateGameObjectOnDespawn) {
			for(int i = 0; i < cachedInstanceLods[spawnInstance.GetInstanceID()].Count; i++) {
				cachedInstanceLods[spawnInstance.GetInstanceID()][i].ShowAllRenderer();
			}
		}
		gameEntity.OnPlaced();
		placedOnce = true;
	}


	/// <summary>
	/// Baked objects are skipped. Inside the radius, an object is queued for adding unless it is
	/// already active or drawn via DrawMesh. Outside, it is queued for removal only if it is
	/// active.
	/// </summary>
	public void CheckVisibility(Vector3 center, float radius) {
		if(bake) {
			return;
		}
		if(VectorUtils.PointInRadius(center, radius, SpawnPosition)) {
			if(!IsActive && !IsDrawMesh) {
				ClusterManager2.AddToAddList(this);
			}
		}
		else {
			if(IsActive) {
				ClusterManager2.AddToRemoveList(this);
			}
		}
	}
	
	/// <summary>
	/// Growth scales the mesh in steps: below 0.5 it uses 0.1, from 0.5 it uses 0.5, from 0.95 it
	/// uses 1. For example, created at 0 with growTime 100, at time 60 grow is 0.6, giving scale
	/// 0.5. Meshes come from the current global LOD.
	/// </summary>
	public void DrawMesh() {
		float scaleMod = 1.0f;
		if(growTime != 0) {
			float grow = ((GameManager.InGameTimeGone-CreationTime)/growTime);
			if(grow >= 0.95f) {
				scaleMod = 1f;
			}
			else if(grow >= 0.5f) {
				scaleMod = 0.5f;
			}
			else {
				scaleMod = 0.1f;
			}
			scaleMod = Mathf.Clamp(scaleMod, 0.1f, 1f);
		}
		foreach(DrawMeshInfo meshInfo in Template.meshInfoLods[ClusterManager2.currentLodIdx].meshInfo) {
			Graphics.DrawMesh(meshInfo.mesh, Matrix4x4.TRS(SpawnPosition, SpawnRotation, meshInfo.scale * scaleMod), meshInfo.material, 0, CameraController.Cam, meshInfo.submesh);
		}
	}

	bool placedOnce;

	/// <summary>
	/// Keyed by instance id, so a reused pooled instance keeps its collected list.
	/// </summary>
	public static Dictionary<int, List<BakerLOD>> cachedInstanceLods = new Dictionary<int, List<BakerLOD>>();

	/// <summary>
	/// Does nothing without a spawned instance.
	/// </summary>
	public void Bake() {
		if(spawnInstance == null) {
			return;
		}
		cell.Bake(spawnInstance, biom, cachedInstanceLods[spawnInstance.GetInstanceID()], this.Template.bakeResults, this);
	}
	
	/// <summary>
	/// Does nothing until the object has been baked once. Each LOD is hidden in the cell's baker
	/// for this biome.
	/// </summary>
	public void Hide() {
		if(spawnInstance == null) {
			return;
		}
		if(!bakedOnce) {
			return;
		}
		for(int i = 0; i < cachedInstanceLods[spawnInstance.GetInstanceID()].Count; i++) {
			cell.Hide(spawnInstance, biom, cachedInstanceLods[spawnInstance.GetInstanceID()][i]);
		}
		hidden = true;
	}
	
	public void Hide(BakerLOD bakerLod) {
		if(spawnInstance == null)
		{
			return;
		}
		if(!bakedOnce)
		{
			return;
		}
		cell.Hide(spawnInstance, biom, bakerLod);
	}

	public bool IsHidden(BakerLOD bakerLod) {
		return cell.IsHidden(biom, bakerLod);
	}

	/// <summary>
	/// Has no guards: it needs a spawned instance and an existing biome entry in the cell, because
	/// ClusterCell2.Show indexes that entry directly.
	/// </summary>
	public void Show() {
		for(int i = 0; i < cachedInstanceLods[spawnInstance.GetInstanceID()].Count; i++) {
			cell.Show(spawnInstance, biom, cachedInstanceLods[spawnInstance.GetInstanceID()][i]);
			cachedInstanceLods[spawnInstance.GetInstanceID()][i].CheckLod();
		}
		hidden = false;
	}
	
	public void Show(BakerLOD bakerLod) {
		if(!bakedOnce) {
			return;
		}
		cell.Show(spawnInstance, biom, bakerLod);
		bakerLod.CheckLod();
	}
	public void UnBake() {
		cell.UnBake(spawnInstance, biom, cachedInstanceLods[spawnInstance.GetInstanceID()]);
	}

	/// <summary>
	/// Collects BakerLOD components, inactive children included, once per instance. Every call adds
	/// them again to visibleLodObjects, and Deactivate removes them.
	/// </summary>
	void CachedLod() {
		if(!cachedInstanceLods.ContainsKey(spawnInstance.GetInstanceID())) {
			cachedInstanceLods.Add(spawnInstance.GetInstanceID(), new List<BakerLOD>());
			BakerLOD[] lods = spawnInstance.GetComponentsInChildren<BakerLOD>(true);
			for(int i = 0; i < lods.Length; i++) {
				cachedInstanceLods[spawnInstance.GetInstanceID()].Add(lods[i]);
			}
		}
		for(int i = 0; i < cachedInstanceLods[spawnInstance.GetInstanceID()].Count; i++) {
			ClusterManager2.visibleLodObjects.Add(cachedInstanceLods[spawnInstance.GetInstanceID()][i]);
		}
	}

	/// <summary>
	/// Records templates whose blend materials were already checked, so the cloning below runs once
	/// per template.
	/// </summary>
	public static Dictionary<GameEntityTypeTemplate, bool> cachedWasTemplateBiomCheck = new Dictionary<GameEntityTypeTemplate, bool>();

	/// <summary>
	/// For each blend item whose material GameWeather does not know yet, one material clone is made
	/// per special biome blend, named material_biome. The item is then registered with GameWeather.
	/// </summary>
	void CheckBiomMaterial()
	{
		if(cachedWasTemplateBiomCheck.ContainsKey(Template)) {
			return;
		}
		for(int i = 0; i < cachedInstanceLods[spawnInstance.GetInstanceID()].Count; i++) {
			for(int j = 0; j < cachedInstanceLods[spawnInstance.GetInstanceID()][i].lodLevels.Length; j++) {
				foreach(GameWeather.BlendItem bi in cachedInstanceLods[spawnInstance.GetInstanceID()][i].lodLevels[j].blendItems) {
					if(GameWeather.Instance.FindBlendItemByMaterial(bi.material) == null) {
						List<GameWeather.BiomBlendItem> biomBlendItems = new List<GameWeather.BiomBlendItem>();

						foreach(GameWeather.BiomBlendItem item in GameWeather.Instance.specialBiomBlends) {
							GameWeather.BiomBlendItem biomBi = new GameWeather.BiomBlendItem();
							biomBi.biom = item.biom;
							biomBi.blendToSeason = item.blendToSeason;
							biomBi.clonedMaterial = GameObject.Instantiate(bi.material);
							biomBi.clonedMaterial.name = bi.material.name + "_" + item.biom.ToString();
							biomBlendItems.Add(biomBi);
						}
						bi.biomBlendItems = biomBlendItems.ToArray();
						GameWeather.Instance.AddBlendItem(bi);
					}
					
				}
			}
		}

		cachedWasTemplateBiomCheck.Add(Template, true);
	}

	/// <summary>
	/// The sharedMaterials getter returns a copy, so the array is edited and assigned back. Each
	/// blend slot gets the biome clone, or the base material when no clone exists for this biome.
	/// </summary>
	void SetBiomMaterials(Biome biom) {
		for(int i = 0; i < cachedInstanceLods[spawnInstance.GetInstanceID()].Count; i++) {
			for(int j = 0; j < cachedInstanceLods[spawnInstance.GetInstanceID()][i].lodLevels.Length; j++) {
				Material[] newMaterials = cachedInstanceLods[spawnInstance.GetInstanceID()][i].lodLevels[j].renderer.sharedMaterials;
				for(int k = 0; k < cachedInstanceLods[spawnInstance.GetInstanceID()][i].lodLevels[j].blendItems.Length; k++) {
					Material clonedMaterial = cachedInstanceLods[spawnInstance.GetInstanceID()][i].lodLevels[j].blendItems[k].GetClonedBiomMaterial(biom);
					newMaterials[cachedInstanceLods[spawnInstance.GetInstanceID()][i].lodLevels[j].blendItems[k].index] = (clonedMaterial != null) ? clonedMaterial : cachedInstanceLods[spawnInstance.GetInstanceID()][i].lodLevels[j].blendItems[k].material;
				}
				cachedInstanceLods[spawnInstance.GetInstanceID()][i].lodLevels[j].renderer.sharedMaterials = newMaterials;
			}
		}
	}

	/// <summary>
	/// With no cell at the position, a warning is logged and the object stays without a cell.
	/// </summary>
	void RegisterObject()  {
		cell = ClusterManager2.Instance.GetCellContaining(SpawnPosition);

		if(cell == null) {
			Debug.LogWarning("No cell found for cellObject(" + gameType + ") at position " + SpawnPosition +". River out of bounds? (Seed: " + ProceduralMap.Seed + ")");
			return;
		}
		cell.RegisterObject(this);

	}

	/// <summary>
	/// Unbakes if baked, then force-deactivates, ignoring disableDeactivation. Finally the cell
	/// removes the object and releases it to the list pool.
	/// </summary>
	public void UnregisterObject() {
		if(gameEntity != null) {
			gameEntity.cellObject2 = null;
		}
		if(bakedOnce && bake) {
			UnBake();
		}

		Deactivate(true);
		cell.UnregisterObject(this);
	}
	
	/// <summary>
	/// Does nothing if already spawned or untyped. The prefab is spawned at the stored pose.
	/// </summary>
	public void Activate() {
		if(spawnInstance != null) {
			return;
		}
		if(gameType == null) {
			return;
		}
		spawnInstance = PoolManager.Pools[Template.PrefabPoolName].Spawn(Template.Prefab, SpawnPosition, SpawnRotation);
		CachedLod();
		for(int i = 0; i < cachedInstanceLods[spawnInstance.GetInstanceID()].Count; i++) {
			cachedInstanceLods[spawnInstance.GetInstanceID()][i].SetLod(ClusterManager2.currentLodIdx);
		}
		CheckBiomMaterial();
		SetBiomMaterials(biom);
		// Only with placeWhenActive is the entity bound now. Otherwise just the renderers are
		// shown.
		if(placeWhenActive) {
			Place();
		}
		else {
			if(!Template.deactivateGameObjectOnDespawn) {
				for(int i = 0; i < cachedInstanceLods[spawnInstance.GetInstanceID()].Count; i++) {
					cachedInstanceLods[spawnInstance.GetInstanceID()][i].ShowAllRenderer();
				}
			}
		}
		IsActive = true;
	}

	/// <summary>
	/// Sets IsActive from the camera circle alone, without spawning anything.
	/// </summary>
	public void CheckActivation() {
		if(VectorUtils.PointInRadius(ClusterCamera.Instance.CirclePosition, ClusterCamera.Instance.radius, SpawnPosition)) {
			IsActive = true;
		}
		else {
			IsActive = false;
		}
	}

	/// <summary>
	/// Skipped when deactivation is disabled, unless forced. The pose is saved before despawning,
	/// so the next spawn or DrawMesh happens where the instance was left.
	/// </summary>
	public void Deactivate(bool force = false) {
		if(spawnInstance == null || (!force && disableDeactivation)) {
			return;
		}
		for(int i = 0; i < cachedInstanceLods[spawnInstance.GetInstanceID()].Count; i++) {
			ClusterManager2.visibleLodObjects.Remove(cachedInstanceLods[spawnInstance.GetInstanceID()][i]);
		}
		SpawnPosition = spawnInstance.position;
		SpawnRotation = spawnInstance.rotation;
		if(!Template.deactivateGameObjectOnDespawn) {
			for(int i = 0; i < cachedInstanceLods[spawnInstance.GetInstanceID()].Count; i++) {
				cachedInstanceLods[spawnInstance.GetInstanceID()][i].HideAllRenderer();
			}
		}

		// Human templates despawn with fixed arguments, the others with their template settings.
		if(Template is HumanTemplate) {
			PoolManager.Pools[Template.PrefabPoolName].Despawn(spawnInstance, string.Empty, true, true);
		}
		else {
			PoolManager.Pools[Template.PrefabPoolName].Despawn(spawnInstance, Template.Prefab.name, Template.sendMessageOnDespawn, Template.deactivateGameObjectOnDespawn);
		}
		spawnInstance = null;
		gameEntity = null;
		IsActive = false;
	}

	/// <summary>
	/// Clears the runtime state for reuse. Fields not reset here are set again by Initialize.
	/// </summary>
	public void OnEnterPool() {
		gameEntity = null;
		spawnInstance = null;
		bake = false;
		IsActive = false;
		placeWhenActive = false;
		placedOnce = false;
		GameEntityId = -1;
		gameEntity = null;
		hidden = false;
		bakedOnce = false;
		destroyCount = 0;
		ignoreVirtualCellCollider = false;
		gameType = null;
		IsInAddList = false;
		IsInRemoveList = false;
		CreationTime = 0;
		growTime = 0;
		lastGrowTime = 0;
		maxHerdSize = 0;
		currentHerdSize = 0;
		herdId = string.Empty;
		isLeader = false;
	}
}
