// Test data for the farm, animal and nature tests: the types and placeholder prefabs that the
// scene's data would hold (no art), given to the scene before it is switched on
// (Program.BuildScene); and the game's tasks run as small trees.
using System.Collections.Generic;
using System.Linq;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using Xunit;

public static class FarmScene
{
	static List<GameObject> roots;
	static Transform prefabs;

	// Starts the game as the host does, with the data that give adds to the scene.
	public static void Start(System.Action give)
	{
		TestGame.Start("1234", (r, p) =>
		{
			roots = r;
			prefabs = p;
			give();
		});
	}

	public static T Scene<T>() where T : Component
	{
		return TestGame.Scene<T>(roots);
	}

	public static Biom Biom(Biome biome)
	{
		return Scene<ProceduralMap>().bioms.First(b => b.biom == biome);
	}

	static GameObject Prefab(string name, Transform parent = null)
	{
		return Program.Child(parent != null ? parent : prefabs, name);
	}

	static GameEntityTypeTemplate[] Templates(GameEntityTypeTemplate template, GameObject prefab)
	{
		template.PrefabPoolName = "Objects";
		template.Prefab = prefab;
		return new GameEntityTypeTemplate[] { Program.Serialized(template) };
	}

	// A tree: its trunk collider, the top that falls (a rigidbody) and the top's sound trigger, as
	// GameTree reaches them.
	public static NatureType Tree()
	{
		GameObject go = Prefab("Tree");
		go.layer = (int)PhysicLayer.Nature;
		go.AddComponent<BoxCollider>();
		GameTree tree = go.AddComponent<GameTree>();
		tree.entityType = EntityType.Tree;
		tree.treeTop = Prefab("Top", go.transform).transform;
		tree.treeTop.gameObject.AddComponent<Rigidbody>();
		tree.treeTop.gameObject.AddComponent<BoxCollider>();
		tree.treeTop.gameObject.AddComponent<GameTreeTop>().tree = tree;
		GameObject sound = Prefab("Sound", tree.treeTop);
		sound.AddComponent<BoxCollider>();
		sound.AddComponent<GameTreeFallSoundTrigger>().tree = tree;
		NatureType type = new NatureType { entityType = EntityType.Tree };
		type.templates = Templates(new NatureTemplate { fillAmounts = 1, placeWhenActive = true }, go);
		Scene<GameNatures>().natureTypes = new NatureType[] { type };
		return type;
	}

	// The map's forest cells planted with trees, as its nature entry places them.
	public static NatureType Forest()
	{
		NatureType type = Tree();
		Biom(Biome.Forest).nature = new NatureMapEntry[] { new NatureMapEntry { type = type, minSpread = 0.01f, maxSpread = 0.01f, templates = new TemplateMapEntry[] { new TemplateMapEntry { ratio = 1f, sSize = 1f } } } };
		return type;
	}

	// Mountains in the desert cells, each with two mines at its sides (coal or gold), as its
	// mountain entry places them.
	public static NatureType Mountains()
	{
		GameObject go = Prefab("Mountain");
		go.AddComponent<BoxCollider>().size = new Vector3(20f, 10f, 20f);
		Mountain mountain = go.AddComponent<Mountain>();
		mountain.entityType = EntityType.Mountain;
		mountain.mines = new MountainMine[2];
		for (int i = 0; i < mountain.mines.Length; i++)
		{
			mountain.mines[i] = Prefab("Mine" + i, go.transform).AddComponent<MountainMine>();
			mountain.mines[i].entityType = EntityType.MountainMine;
			mountain.mines[i].transform.localPosition = new Vector3(i * 20f - 10f, 0f, 0f);
		}
		NatureType type = new NatureType { entityType = EntityType.Mountain };
		type.templates = Templates(new NatureTemplate { placeWhenActive = true }, go);
		Scene<GameNatures>().natureTypes = new NatureType[] { type };
		MountainMineChance[] ores = { new MountainMineChance { type = MineType.Coal, chance = 50 }, new MountainMineChance { type = MineType.Gold, chance = 50 } };
		Biom(Biome.Desert).mountains = new MountainMapEntry[] { new MountainMapEntry { type = type, spawnChance = 100, templates = new MountainTemplateMapEntry[] { new MountainTemplateMapEntry { ratio = 1f, minMines = 2, maxMines = 2, possibleTypes = ores } } } };
		return type;
	}

	// A herd of stags in every grassland cell of the map, each stag with three meat and two leather.
	public static AnimalType Stags()
	{
		AnimalType type = Animal<Animal>(EntityType.Stag);
		Biom(Biome.Grassland).animals = new AnimalMapEntry[] { new AnimalMapEntry { type = type, herdSpawnchance = 100, maxHerdAmount = 1, amountOfMeat = 3, amountOfLeather = 2, templates = new AnimalTemplateMapEntry[] { new AnimalTemplateMapEntry { ratio = 1f } } } };
		return type;
	}

	// A wild or farm animal of the kind T: its path agent, animator, the spine that a carcass
	// reports, the flies of a rotting one, the trigger by which a herd finds its members (layer 17),
	// its health attribute, and the meat and leather resources that it yields.
	public static AnimalType Animal<T>(EntityType entityType) where T : Animal
	{
		GameObject go = Prefab(entityType.ToString());
		go.AddComponent<Seeker>();
		go.AddComponent<AIPathAgent>();
		go.AddComponent<Animator>();
		T animal = go.AddComponent<T>();
		animal.entityType = entityType;
		animal.spineTransform = Prefab("Spine", go.transform).transform;
		animal.flies = Prefab("Flies", go.transform);
		animal.flies.SetActive(false);
		GameObject trigger = Prefab("Trigger", go.transform);
		trigger.layer = 17;
		trigger.AddComponent<SphereCollider>().isTrigger = true;
		AnimalType type = new AnimalType { entityType = entityType, minHerdSize = 2, maxHerdSize = 4, roamingArea = new Vector3(10f, 0f, 10f) };
		type.attributes = new GameAttribute[] { new GameAttribute { key = "a_health", startValue = 1f } };
		type.templates = Templates(new AnimalTemplate { defaultScale = Vector3.one, placeWhenActive = true }, go);
		GameCreatures creatures = Scene<GameCreatures>();
		creatures.animalTypes = creatures.animalTypes.Concat(new AnimalType[] { type }).ToArray();
		GameResources resources = Scene<GameResources>();
		if (resources.resourceTypes.Length == 0)
		{
			resources.resourceTypes = new ResourceType[] { new ResourceType { entityType = EntityType.Meat, showInPicker = false }, new ResourceType { entityType = EntityType.Leather, showInPicker = false } };
		}
		return type;
	}

	// A building type of one template and its prefab with the building component T and, when given,
	// a behaviour tree of the game's tasks (its variables: "building" and those given), restarted
	// when it ends.
	public static BuildingType Building<T>(EntityType entityType, out T building, Task tree = null, params SharedVariable[] variables) where T : Building
	{
		GameObject go = Prefab(entityType.ToString());
		building = Program.Serialized(go.AddComponent<T>());
		building.entityType = entityType;
		Prefab("ExplodeAreas", go.transform);
		Program.BuildingArea(go.transform, new Vector3(10f, 1f, 10f));
		if (tree != null)
		{
			Program.Tree(go, tree, new SharedVariable[] { new SharedObject { Name = "building" } }.Concat(variables).ToArray()).RestartWhenComplete = true;
		}
		// Built at once, of no population, and not in the build menu.
		BuildingType type = Program.Serialized(new BuildingType { entityType = entityType, buildTicks = 1 });
		type.requiredPopulation = new BuildingPopulation { population = ScriptableObject.CreateInstance<Population>() };
		type.templates = Templates(new BuildingTemplate { showInBuildMenu = false }, go);
		GameBuildings buildings = Scene<GameBuildings>();
		buildings.buildingTypes = buildings.buildingTypes.Concat(new BuildingType[] { type }).ToArray();
		return type;
	}

	// A cattle farm of at most the given cattle in its 10 x 10 pen, kept by its tree: breeds unless
	// the limit is reached (AnimalFarmAnimalLimitReached, else AnimalFarmSpawnAnimal).
	public static BuildingType CattleFarm(int maxAnimals, out Cattlefarm prefab)
	{
		Selector keep = TestGame.Parent<Selector>(new AnimalFarmAnimalLimitReached { buildingObject = TestGame.Variable<SharedObject>("building") },
			new AnimalFarmSpawnAnimal { buildingObject = TestGame.Variable<SharedObject>("building") });
		BuildingType type = Building<Cattlefarm>(EntityType.Cattlefarm, out prefab, keep);
		prefab.animalAreas = new BuildingArea[] { new BuildingArea(new Vector2(10f, 10f), Vector3.zero) };
		prefab.farmAnimalType = Animal<FarmAnimal>(EntityType.Cattle);
		prefab.farmAnimalTemplateIndex = new int[] { 0 };
		prefab.maxAnimals = maxAnimals;
		return type;
	}

	// A crop field (the scene's CropTile for its tiles), its tree's variable "tile", its area
	// outline (its own area collider); in the build menu for the pioneers at a cost for each tile,
	// with its ghost (its area, the resize arrows), which measures the soil.
	public static BuildingType CropField(out CropField field, Task tree)
	{
		BuildingType type = Building<CropField>(EntityType.CropField, out field, tree, TestGame.Variable<SharedSystemObject>("tile"));
		BuildingAreaLineRenderer area = Prefab("Area", field.transform).AddComponent<BuildingAreaLineRenderer>();
		area.buildingAreaCollider = area.gameObject.AddComponent<BoxCollider>();
		type.costsforBuildUp = 10;
		type.calculateGroundQuality = true;
		type.Tab = Scene<GameBuildingTabs>().buildingTabs[0];
		type.requiredPopulation.population = Scene<GameCreatures>().populations[0];
		GhostField ghost = Prefab("GhostCropField").AddComponent<GhostField>();
		ghost.entityType = EntityType.CropField;
		ghost.gameObject.AddComponent<BoxCollider>();
		ghost.arrowAnimation = ghost.gameObject.AddComponent<Animation>();
		ghost.arrowsRoot = Prefab("Arrows", ghost.transform);
		BuildingTemplate template = (BuildingTemplate)type.templates[0];
		template.showInBuildMenu = true;
		template.GhostPrefabPoolName = "Ghosts";
		template.GhostPrefab = ghost.gameObject;
		return type;
	}

	// A building placed as the game places a finished one (GameBuildings.SpawnBuilding), its tree
	// given the building in its variable "building".
	public static T Place<T>(BuildingType type, Vector3 position) where T : Building
	{
		T building = (T)GameBuildings.SpawnBuilding(type, 0, position, Quaternion.identity);
		if (building.behaviorTree != null)
		{
			building.behaviorTree.SetVariableValue("building", building);
		}
		return building;
	}

	// The game's tasks as a tree on an object of their own, started; the tree's variables are given
	// here and read back by name.
	public static AdvancedBehaviorTree Tree(Task root, params SharedVariable[] variables)
	{
		AdvancedBehaviorTree behavior = Program.Tree(new GameObject("Tree"), root, variables);
		behavior.EnableBehavior();
		return behavior;
	}

	// Game time passes at speed times the speed (a hundred by default); the physics step is widened
	// for it, as no job here runs on physics steps.
	public static void FastForward(float seconds, float speed = 100f)
	{
		float end = GameManager.InGameTimeGone + seconds;
		Time.timeScale = speed;
		Time.fixedDeltaTime = 1f;
		TestGame.FramesWhile(100000, () => GameManager.InGameTimeGone < end);
		Assert.True(GameManager.InGameTimeGone >= end, "game time stood still at " + GameManager.InGameTimeGone + ", time scale " + Time.timeScale + ", money " + GameManager.Money + ", wagons " + GameUnits.UnitAmountByEntityType(EntityType.SettlerWagon) + ", city " + GameBuildings.CityLeft());
		Time.timeScale = 1f;
		Time.fixedDeltaTime = 0.02f;
	}
}
