using System.Linq;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

// The game data that the production tests give the scene: logs and planks
// with their stack prefabs, a warehouse, a sawmill and a trading post with their building prefabs,
// the transport wagon, the sawmill's worker type, and the props that settlers carry and work with.
// Also the game's tasks run as a job tree would run them.
public static class ProductionScene
{
	public static ResourceType Log, Plank;
	public static BuildingType WarehouseType, SawmillType, TradingpostType;
	public const JobType Sawyer = JobType.Woodcutter;

	// A new game started as the host starts it, with this data in the scene.
	public static void Start(string seed)
	{
		TestGame.Start(seed, (roots, prefabs) =>
		{
			Log = Resource(prefabs, EntityType.Log);
			Plank = Resource(prefabs, EntityType.WoodenPlank);
			GameResources gr = TestGame.Scene<GameResources>(roots);
			gr.resourceTypes = gr.resourceTypes.Concat(new[] { Log, Plank }).ToArray();

			BuildingTab tab = TestGame.Scene<GameBuildingTabs>(roots).buildingTabs[0];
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
			sawmill.workPositions = new BuildingWorkPosition[] { new BuildingWorkPosition(null, Program.Child(sawmill.transform, "Saw").transform) };
			SawmillType.consumptionGoods = new ConsumptionResource[] { new ConsumptionResource { resource = new GameResource(Log) { Amount = 4f } } };
			SawmillType.productionIngredients = new BuildingProduction[] { Production(EntityType.Log, 2f) };
			SawmillType.productionResults = new BuildingProduction[] { Production(EntityType.WoodenPlank, 1f) };
			// A trading post, where transport wagons are bought and hook up, and the wagon: two places
			// for its load and the variables of its tree that the code reads, the art not there.
			TradingpostType = Building<Tradingpost>(prefabs, tab, EntityType.Tradingpost);
			Tradingpost post = TradingpostType.Template.Prefab.GetComponent<Tradingpost>();
			post.hookupPoint = Program.Child(post.transform, "HookupPoint").transform;
			post.hookupPoint.localPosition = new Vector3(0f, 0f, 4f);
			GameBuildings gb = TestGame.Scene<GameBuildings>(roots);
			gb.buildingTypes = gb.buildingTypes.Concat(new[] { WarehouseType, SawmillType, TradingpostType }).ToArray();
			GameUnits gu = TestGame.Scene<GameUnits>(roots);
			UnitType wagonType = new UnitType { entityType = EntityType.TransportWagon, nameLocFile = ScriptableObject.CreateInstance<GameLocalisation>() };
			wagonType.nameLocFile.I18n = "units/wagon";
			wagonType.templates = new GameEntityTypeTemplate[] { new GameEntityTypeTemplate { PrefabPoolName = "Units", Prefab = TransportWagon(prefabs) } };
			gu.unitTypes = gu.unitTypes.Concat(new[] { wagonType }).ToArray();

			// The settlers carry logs and planks on their back and work with an axe; the sawyer is
			// a settler type of the pioneers that a settler becomes by taking the job.
			GameCreatures gc = TestGame.Scene<GameCreatures>(roots);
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
		});
	}

	// Runs the game's tasks in a sequence, as a job tree runs them, with the human, the building (or
	// wagon) and the human's transport in the tree's variables; returns how the sequence ended.
	public static TaskStatus Run(Human human, GameEntity building, params Task[] tasks)
	{
		return TestGame.Run(TestGame.Parent<Sequence>(tasks), new SharedObject { Name = "human", Value = human }, new SharedObject { Name = "building", Value = building },
			new SharedSystemObject { Name = "transport" }, new SharedSystemObject { Name = "workPosition" });
	}

	// The pieces that a stack shows: its combined mesh's quads.
	public static int Pieces(ResourceStackBaker stack)
	{
		return ((DigitalOpus.MB.Core.MB3_MeshCombinerSingle)stack.baker.meshCombiner).GetMesh().triangles.Length / 6;
	}

	// A resource (named, its small icon blank) of ten to a stack: its icon, one piece (a quad), a
	// storage stack of ten pieces and a work stack of four.
	static ResourceType Resource(Transform prefabs, EntityType entityType)
	{
		ResourceType type = SettlerScene.Resource(entityType);
		type.StackAmount = 10;
		type.defaultSlotType = SlotType.ForStorage;
		type.icon = ScriptableObject.CreateInstance<GameSprite>();
		type.icon.spriteName = "icon_" + entityType;
		ResourceTemplate template = new ResourceTemplate { PrefabPoolName = "ResourceStacks" };
		template.bakeResults = new TemplateBakeResult[] { new TemplateBakeResult(ScriptableObject.CreateInstance<MB2_TextureBakeResults>(), false) };
		GameObject piece = Program.Child(prefabs, entityType + "Piece");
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
		GameObject go = Program.Child(prefabs, type.entityType + (storage ? "StorageStack" : "WorkStack"));
		go.AddComponent<MB3_MeshBaker>();
		ResourceStackBaker baker = go.AddComponent<ResourceStackBaker>();
		baker.type = type;
		baker.storageStack = storage;
		return go;
	}

	// The transport wagon: a wagon with two places for its load, whose tree also reads its route's
	// stops.
	static GameObject TransportWagon(Transform prefabs)
	{
		TransportWagon wagon = Program.WagonPrefab<TransportWagon>(prefabs, "TransportWagon", EntityType.TransportWagon, new SharedBool { Name = "stopRoute" }, new SharedBool { Name = "stopAndGoRoute" });
		wagon.slotPositions = new Transform[] { Program.Child(wagon.wagonTransform, "Load0").transform, Program.Child(wagon.wagonTransform, "Load1").transform };
		return wagon.transform.parent.gameObject;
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
		BuildingType type = Program.Serialized(new BuildingType { entityType = entityType, name = entityType.ToString(), buildTicks = 10, Tab = tab });
		type.requiredPopulation = new BuildingPopulation { population = ScriptableObject.CreateInstance<Population>() };
		GameObject go = Program.Child(prefabs, entityType.ToString());
		T b = Program.Serialized(go.AddComponent<T>());
		b.entityType = entityType;
		b.workStorageSlots = places.Length;
		b.slotPositions = places.Select((slotType, i) => new StorageSlotPosition { positionTransform = Program.Child(go.transform, "Place" + i).transform, slotType = slotType, stackTypeFinished = SlotPositionStackType.StorageStack }).ToArray();
		for (int i = 0; i < places.Length; i++)
		{
			b.slotPositions[i].positionTransform.localPosition = new Vector3(2f * i, 0f, 2f);
		}
		Program.BuildingArea(go.transform, new Vector3(6f, 1f, 6f));
		type.templates = new GameEntityTypeTemplate[] { Program.Serialized(new BuildingTemplate { PrefabPoolName = "Buildings", Prefab = go }) };
		return type;
	}

	static BuildingProduction Production(EntityType type, float amount)
	{
		return new BuildingProduction { productionResources = new BuildingProductionResource[] { new BuildingProductionResource { entityType = type, amount = amount, sprite = ScriptableObject.CreateInstance<GameSprite>() } } };
	}

	// A visible thing: a quad with its renderer.
	static GameObject Prop(Transform parent, string name)
	{
		GameObject go = Program.Child(parent, name);
		Mesh quad = new Mesh();
		quad.vertices = new Vector3[] { Vector3.zero, Vector3.right, Vector3.forward, Vector3.one };
		quad.triangles = new int[] { 0, 2, 1, 1, 2, 3 };
		go.AddComponent<MeshFilter>().sharedMesh = quad;
		go.AddComponent<MeshRenderer>();
		return go;
	}
}
