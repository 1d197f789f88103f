using System.Collections.Generic;
using System.Linq;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

// The game data that the production tests give the scene, plainest working form: logs and planks
// with their stack prefabs, a warehouse, a sawmill and a trading post with their building prefabs,
// the transport wagon, the sawmill's worker type, and the props that settlers carry and work with.
// Also the game's tasks run as a job tree would run them.
public static class ProductionScene
{
	public static ResourceType Log, Plank;
	public static BuildingType WarehouseType, SawmillType, TradingpostType;
	public const JobType Sawyer = JobType.Woodcutter;
	// Errors and exceptions that the game logged since Start.
	public static readonly List<string> Errors = new List<string>();

	static ProductionScene()
	{
		Application.logMessageReceived += (message, stackTrace, type) =>
		{
			if (type == LogType.Error || type == LogType.Exception)
			{
				Errors.Add(message);
			}
		};
	}

	// A new game started as the host starts it, with this data in the scene.
	public static void Start(string seed)
	{
		Engine.Reset();
		Errors.Clear();
		Program.SceneData = (roots, prefabs) =>
		{
			GameManager gm = roots.First(r => r.name == "GameManager").GetComponent<GameManager>();
			Log = Resource(prefabs, EntityType.Log);
			Plank = Resource(prefabs, EntityType.WoodenPlank);
			GameResources gr = gm.GetComponent<GameResources>();
			gr.resourceTypes = gr.resourceTypes.Concat(new[] { Log, Plank }).ToArray();

			BuildingTab tab = roots.First(r => r.name == "GUI").GetComponent<GameBuildingTabs>().buildingTabs[0];
			// A warehouse with three places; its goods are all its own, none cleared as build-up
			// leftovers.
			WarehouseType = Building<Warehouse>(prefabs, tab, EntityType.Storage, SlotType.ForStorage, SlotType.ForStorage, SlotType.ForStorage);
			WarehouseType.isStorage = true;
			WarehouseType.buildUpResLeftCheck = false;
			// The sawmill turns two logs into a plank at its saw: the logs are its consumption goods
			// (it keeps four), on its first place; the planks go to its second. One job, free (0 is
			// a free job to the code that hires; HumanJob's own default, -1, is never free).
			SawmillType = Building<Building>(prefabs, tab, EntityType.Sawmill, SlotType.ForConsumption, SlotType.ForStorage);
			Building sawmill = SawmillType.Template.Prefab.GetComponent<Building>();
			sawmill.jobs = new HumanJob[] { new HumanJob { type = Sawyer, employeeId = 0 } };
			sawmill.workPositions = new BuildingWorkPosition[] { new BuildingWorkPosition(null, Child(sawmill.transform, "Saw").transform) };
			SawmillType.consumptionGoods = new ConsumptionResource[] { new ConsumptionResource { resource = new GameResource(Log) { Amount = 4f } } };
			SawmillType.productionIngredients = new BuildingProduction[] { Production(EntityType.Log, 2f) };
			SawmillType.productionResults = new BuildingProduction[] { Production(EntityType.WoodenPlank, 1f) };
			// A trading post, where transport wagons are bought and hook up, and the wagon: two places
			// for its load and the variables of its tree that the code reads, the art not there.
			TradingpostType = Building<Tradingpost>(prefabs, tab, EntityType.Tradingpost);
			Tradingpost post = TradingpostType.Template.Prefab.GetComponent<Tradingpost>();
			post.hookupPoint = Child(post.transform, "HookupPoint").transform;
			post.hookupPoint.localPosition = new Vector3(0f, 0f, 4f);
			GameBuildings gb = gm.GetComponent<GameBuildings>();
			gb.buildingTypes = gb.buildingTypes.Concat(new[] { WarehouseType, SawmillType, TradingpostType }).ToArray();
			GameUnits gu = gm.GetComponent<GameUnits>();
			UnitType wagonType = new UnitType { entityType = EntityType.TransportWagon };
			wagonType.templates = new GameEntityTypeTemplate[] { new GameEntityTypeTemplate { PrefabPoolName = "Units", Prefab = TransportWagon(prefabs) } };
			gu.unitTypes = gu.unitTypes.Concat(new[] { wagonType }).ToArray();

			// The settlers carry logs and planks on their back and work with an axe; the sawyer is
			// a settler type of the pioneers that a settler becomes by taking the job.
			GameCreatures gc = gm.GetComponent<GameCreatures>();
			HumanType laborer = gc.humanTypes[0];
			laborer.resourceTemplates = laborer.resourceTemplates.Concat(new[] { Carried(prefabs, EntityType.Log), Carried(prefabs, EntityType.WoodenPlank) }).ToArray();
			HumanJobItemTemplate axe = ScriptableObject.CreateInstance<HumanJobItemTemplate>();
			axe.Prefab = Prop(prefabs, "Axe");
			axe.PoolName = "Objects";
			axe.jobItem = JobItem.Axe;
			axe.bodyPosition = BodyPosition.Spine;
			laborer.jobItems = laborer.jobItems.Concat(new[] { axe }).ToArray();
			HumanType sawyer = new HumanType { entityType = EntityType.Woodcutter, jobType = Sawyer, population = laborer.population, templates = laborer.templates };
			sawyer.resourceTemplates = new HumanResourceTemplate[0];
			sawyer.jobItems = new HumanJobItemTemplate[0];
			gc.humanTypes = gc.humanTypes.Concat(new[] { sawyer }).ToArray();
		};
		try
		{
			Program.Start(seed);
		}
		finally
		{
			Program.SceneData = null;
		}
	}

	// The settler wagon founds its town where it stands (as its settle order ends there); returns
	// the hall, with the settlers beside it.
	public static Hall Settle()
	{
		SettlerWagon wagon = (SettlerWagon)WorldEventHandler.Instance.Units.Get()[0];
		Vector3 p = wagon.CachedTransform.position;
		wagon.SettleHere(p, Quaternion.identity, new Vector2[] { new Vector2(p.x - 4f, p.z - 4f), new Vector2(p.x + 4f, p.z - 4f), new Vector2(p.x + 4f, p.z + 4f), new Vector2(p.x - 4f, p.z + 4f) });
		wagon.Settle();
		Engine.RunFrame();
		return GameBuildings.halls[0];
	}

	// A finished building of the town, spawned as the game spawns buildings, at the offset from
	// the hall.
	public static T Spawn<T>(BuildingType type, Hall town, Vector3 offset) where T : Building
	{
		return (T)GameBuildings.SpawnBuilding(type, 0, town.CachedTransform.position + offset, Quaternion.identity, 100, town.EntityId);
	}

	// Runs the game's tasks in a sequence, as a job tree runs them, with the human, the building (or
	// wagon) and the human's transport in the tree's variables; returns how the sequence ended.
	public static TaskStatus Run(Human human, GameEntity building, params Task[] tasks)
	{
		ExternalBehaviorTree tree = ScriptableObject.CreateInstance<ExternalBehaviorTree>();
		tree.BehaviorSource.Variables.Add(new SharedObject { Name = "human", IsShared = true, Value = human });
		tree.BehaviorSource.Variables.Add(new SharedObject { Name = "building", IsShared = true, Value = building });
		tree.BehaviorSource.Variables.Add(new SharedSystemObject { Name = "transport", IsShared = true });
		tree.BehaviorSource.Variables.Add(new SharedSystemObject { Name = "workPosition", IsShared = true });
		Sequence root = new Sequence();
		foreach (Task task in tasks)
		{
			root.AddChild(task);
		}
		tree.BehaviorSource.RootTask = root;
		AdvancedBehaviorTree behavior = new GameObject("JobTree").AddComponent<AdvancedBehaviorTree>();
		behavior.StartWhenEnabled = false;
		behavior.ExternalBehavior = tree;
		behavior.EnableBehavior();
		AITickManager.Tick(behavior);
		TaskStatus status = behavior.ExecutionStatus;
		Object.Destroy(behavior.gameObject);
		return status;
	}

	// The tree's variable of that name, for a task's field.
	public static T Var<T>(string name) where T : SharedVariable, new()
	{
		return new T { Name = name, IsShared = true };
	}

	// The pieces that a stack shows: its combined mesh's quads.
	public static int Pieces(ResourceStackBaker stack)
	{
		return ((DigitalOpus.MB.Core.MB3_MeshCombinerSingle)stack.baker.meshCombiner).GetMesh().triangles.Length / 6;
	}

	// A resource of ten to a stack: one piece (a quad), a storage stack of ten pieces and a work
	// stack of four.
	static ResourceType Resource(Transform prefabs, EntityType entityType)
	{
		ResourceType type = new ResourceType { entityType = entityType, name = entityType.ToString(), StackAmount = 10, defaultSlotType = SlotType.ForStorage };
		type.icon = ScriptableObject.CreateInstance<GameSprite>();
		type.icon.spriteName = "icon_" + entityType;
		ResourceTemplate template = new ResourceTemplate { PrefabPoolName = "ResourceStacks" };
		template.bakeResults = new TemplateBakeResult[] { new TemplateBakeResult(ScriptableObject.CreateInstance<MB2_TextureBakeResults>(), false) };
		GameObject piece = Child(prefabs, entityType + "Piece");
		BakerLOD lod = piece.AddComponent<BakerLOD>();
		lod.lodLevels = new BakerLODLevel[] { new BakerLODLevel { renderer = Prop(piece.transform, "LOD0").GetComponent<Renderer>(), blendItems = new GameWeather.BlendItem[0] } };
		template.Prefab = piece;
		type.StorageStackPositions = Enumerable.Range(0, 10).Select(i => new Vector3(i % 2, i / 2 * 0.3f, 0f)).ToArray();
		type.StorageStackRotations = new Vector3[10];
		type.WorkStackPositions = Enumerable.Range(0, 4).Select(i => new Vector3(i, 0f, 0f)).ToArray();
		type.WorkStackRotations = new Vector3[4];
		template.combinedStorageStackPrefab = Stack(prefabs, type, true);
		template.combinedWorkStackPrefab = Stack(prefabs, type, false);
		type.templates = new GameEntityTypeTemplate[] { template };
		return type;
	}

	static GameObject Stack(Transform prefabs, ResourceType type, bool storage)
	{
		GameObject go = Child(prefabs, type.entityType + (storage ? "StorageStack" : "WorkStack"));
		go.AddComponent<MB3_MeshBaker>();
		ResourceStackBaker baker = go.AddComponent<ResourceStackBaker>();
		baker.type = type;
		baker.storageStack = storage;
		return go;
	}

	static GameObject TransportWagon(Transform prefabs)
	{
		GameObject go = Child(prefabs, "TransportWagon");
		ExternalBehaviorTree tree = ScriptableObject.CreateInstance<ExternalBehaviorTree>();
		foreach (SharedVariable variable in new SharedVariable[] { new SharedVector3 { Name = "targetPosition" }, new SharedGameObject { Name = "wagonGameObject" },
			new SharedGameObject { Name = "horse1GameObject" }, new SharedGameObject { Name = "horse2GameObject" }, new SharedBool { Name = "startPathfinding" },
			new SharedTransform { Name = "moveTargetTransform" }, new SharedBool { Name = "stopRoute" }, new SharedBool { Name = "stopAndGoRoute" } })
		{
			variable.IsShared = true;
			tree.BehaviorSource.Variables.Add(variable);
		}
		go.AddComponent<AdvancedBehaviorTree>().ExternalBehavior = tree;
		TransportWagon wagon = go.AddComponent<TransportWagon>();
		wagon.entityType = EntityType.TransportWagon;
		wagon.selectCircle = Child(go.transform, "SelectCircle");
		wagon.axisTransform = Child(go.transform, "Axis").transform;
		wagon.axisTransform.gameObject.AddComponent<Seeker>();
		wagon.axisTransform.gameObject.AddComponent<AIPathAgent>();
		wagon.wagonTransform = Child(go.transform, "Wagon").transform;
		wagon.wagonGameObject = wagon.wagonTransform.gameObject;
		wagon.horse1GameObject = Child(go.transform, "Horse1");
		wagon.horse2GameObject = Child(go.transform, "Horse2");
		wagon.humanAnimator = Child(go.transform, "Driver").AddComponent<Animator>();
		wagon.wagonAnimations = new Animation[0];
		wagon.occupiePositions = new OccupiePosition[0];
		wagon.slotPositions = new Transform[] { Child(wagon.wagonTransform, "Load0").transform, Child(wagon.wagonTransform, "Load1").transform };
		return go;
	}

	static HumanResourceTemplate Carried(Transform prefabs, EntityType type)
	{
		HumanResourceTemplate carried = ScriptableObject.CreateInstance<HumanResourceTemplate>();
		carried.Prefab = Prop(prefabs, "Carried" + type);
		carried.PoolName = "Objects";
		carried.entityType = type;
		return carried;
	}

	// A building type and its prefab: the building with a storage place of each slot type (stacks
	// as in a store once finished), its area, nothing drawn.
	static BuildingType Building<T>(Transform prefabs, BuildingTab tab, EntityType entityType, params SlotType[] places) where T : Building
	{
		BuildingType type = new BuildingType { entityType = entityType, name = entityType.ToString(), buildTicks = 10, Tab = tab };
		type.requiredPopulation = new BuildingPopulation { population = ScriptableObject.CreateInstance<Population>() };
		type.buildResources = new GameResource[0];
		type.onPlaceResources = new OnPlaceResource[0];
		type.onSecondPlaceResources = new OnPlaceResource[0];
		type.onBuildingFinishedTransports = new SlotTypeResource[0];
		type.productionIngredients = new BuildingProduction[0];
		type.productionResults = new BuildingProduction[0];
		type.storageSlotMaximum = new GameResource[0];
		type.consumptionGoods = new ConsumptionResource[0];
		type.occupieRestrictions = new OccupieRestriction[0];
		type.requiredBuildings = new BuildingType[0];
		type.consumeAttributes = new GameAttribute[0];
		type.consumeNeeds = new GameType[0];
		GameObject go = Child(prefabs, entityType.ToString());
		T b = go.AddComponent<T>();
		b.entityType = entityType;
		b.workStorageSlots = places.Length;
		b.slotPositions = places.Select((slotType, i) => new StorageSlotPosition { positionTransform = Child(go.transform, "Place" + i).transform, slotType = slotType, stackTypeFinished = SlotPositionStackType.StorageStack }).ToArray();
		for (int i = 0; i < places.Length; i++)
		{
			b.slotPositions[i].positionTransform.localPosition = new Vector3(2f * i, 0f, 2f);
		}
		BuildingAreaResizer area = Child(go.transform, "BuildingArea").AddComponent<BuildingAreaResizer>();
		area.buildingAreaCollider = area.gameObject.AddComponent<BoxCollider>();
		area.buildingAreaCollider.size = new Vector3(6f, 1f, 6f);
		area.stripeTransform = Child(area.transform, "Stripes").transform;
		b.jobs = new HumanJob[0];
		b.inhabitants = new HomeSlot[0];
		b.workPositions = new BuildingWorkPosition[0];
		b.HalloweenGos = new GameObject[0];
		b.onPlaceSpawnObjects = new BuildingSpawnObject[0];
		b.overloadStoragePositions = new Transform[0];
		b.resourceTakePositions = new Transform[0];
		b.resourceDropPositions = new Transform[0];
		b.fireLights = new GameObject[0];
		b.fireTop = new ParticleSystem[0];
		b.fireSmoke = new ParticleSystem[0];
		b.smokeParticles = new ParticleSystem[0];
		b.buildProgressViews = new BuildProgressView[0];
		b.occupiePositions = new OccupiePosition[0];
		b.buildingAnimations = new BuildingAnimation[0];
		b.buildingAnimators = new Animator[0];
		type.templates = new GameEntityTypeTemplate[] { new BuildingTemplate { PrefabPoolName = "Buildings", Prefab = go, bakeResults = new TemplateBakeResult[0] } };
		return type;
	}

	static BuildingProduction Production(EntityType type, float amount)
	{
		return new BuildingProduction { productionResources = new BuildingProductionResource[] { new BuildingProductionResource { entityType = type, amount = amount } } };
	}

	// A visible thing: a quad with its renderer.
	static GameObject Prop(Transform parent, string name)
	{
		GameObject go = Child(parent, name);
		Mesh quad = new Mesh();
		quad.vertices = new Vector3[] { Vector3.zero, Vector3.right, Vector3.forward, Vector3.one };
		quad.triangles = new int[] { 0, 2, 1, 1, 2, 3 };
		go.AddComponent<MeshFilter>().sharedMesh = quad;
		go.AddComponent<MeshRenderer>();
		return go;
	}

	static GameObject Child(Transform parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		return go;
	}
}
