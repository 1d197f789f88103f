// Test data for the farm, animal and nature tests: the types and placeholder prefabs that the
// scene's data would hold (no art), in their plainest working form, given to the scene before it
// is switched on (Program.SceneData); and the game's tasks run as small trees.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using PathologicalGames;
using Xunit;

public static class FarmScene
{
	static List<GameObject> roots;
	static Transform prefabs;

	// Starts the game as the host does, with the data that give adds to the scene.
	public static void Start(System.Action give)
	{
		Program.SceneData = (r, p) =>
		{
			roots = r;
			prefabs = p;
			give();
		};
		Engine.Reset();
		try
		{
			Program.Start("1234");
		}
		finally
		{
			Program.SceneData = null;
		}
	}

	public static T Scene<T>(string root) where T : Component
	{
		return roots.First(r => r.name == root).GetComponent<T>();
	}

	public static Biom Biom(Biome biome)
	{
		return Scene<ProceduralMap>("Level").bioms.First(b => b.biom == biome);
	}

	static GameObject Prefab(string name, Transform parent = null)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent != null ? parent : prefabs;
		return go;
	}

	// Data as Unity loads it: its serialized arrays and lists empty, not null.
	static T Serialized<T>(T data)
	{
		foreach (FieldInfo field in data.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
		{
			if (field.GetValue(data) == null && field.FieldType.IsArray)
			{
				field.SetValue(data, Array.CreateInstance(field.FieldType.GetElementType(), 0));
			}
			else if (field.GetValue(data) == null && typeof(IList).IsAssignableFrom(field.FieldType) && !field.FieldType.IsAbstract)
			{
				field.SetValue(data, Activator.CreateInstance(field.FieldType));
			}
		}
		return data;
	}

	static GameEntityTypeTemplate[] Templates(GameEntityTypeTemplate template, GameObject prefab)
	{
		template.PrefabPoolName = "Objects";
		template.Prefab = prefab;
		return new GameEntityTypeTemplate[] { Serialized(template) };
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
		Scene<GameNatures>("GameManager").natureTypes = new NatureType[] { type };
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
		GameCreatures creatures = Scene<GameCreatures>("GameManager");
		creatures.animalTypes = creatures.animalTypes.Concat(new AnimalType[] { type }).ToArray();
		GameResources resources = Scene<GameResources>("GameManager");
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
		building = Serialized(go.AddComponent<T>());
		building.entityType = entityType;
		Prefab("ExplodeAreas", go.transform);
		BuildingAreaResizer area = Prefab("BuildingArea", go.transform).AddComponent<BuildingAreaResizer>();
		area.buildingAreaCollider = area.gameObject.AddComponent<BoxCollider>();
		area.buildingAreaCollider.size = new Vector3(10f, 1f, 10f);
		area.stripeTransform = Prefab("Stripes", area.transform).transform;
		if (tree != null)
		{
			ExternalBehaviorTree external = ScriptableObject.CreateInstance<ExternalBehaviorTree>();
			external.BehaviorSource.RootTask = tree;
			external.BehaviorSource.Variables.Add(new SharedObject { Name = "building", IsShared = true });
			external.BehaviorSource.Variables.AddRange(variables);
			AdvancedBehaviorTree behavior = go.AddComponent<AdvancedBehaviorTree>();
			behavior.ExternalBehavior = external;
			behavior.RestartWhenComplete = true;
		}
		// Built at once, of no population, and not in the build menu.
		BuildingType type = Serialized(new BuildingType { entityType = entityType, buildTicks = 1 });
		type.requiredPopulation = new BuildingPopulation { population = ScriptableObject.CreateInstance<Population>() };
		type.templates = Templates(new BuildingTemplate { showInBuildMenu = false }, go);
		GameBuildings buildings = Scene<GameBuildings>("GameManager");
		buildings.buildingTypes = buildings.buildingTypes.Concat(new BuildingType[] { type }).ToArray();
		return type;
	}

	// A crop field of w x h tiles, its tree's variable "tile", its area outline (its own area
	// collider), and the pooled
	// tile that the field lays: its border models and the five growth models of each crop.
	public static BuildingType CropField(int w, int h, out CropField field, Task tree)
	{
		BuildingType type = Building<CropField>(EntityType.CropField, out field, tree, Shared<SharedSystemObject>("tile"));
		field.fieldWidth = w;
		field.fieldHeight = h;
		BuildingAreaLineRenderer area = Prefab("Area", field.transform).AddComponent<BuildingAreaLineRenderer>();
		area.buildingAreaCollider = area.gameObject.AddComponent<BoxCollider>();
		CropFieldTile tile = Prefab("CropTile").AddComponent<CropFieldTile>();
		tile.tileTop = Prefab("Top", tile.transform);
		tile.tileTopLeft = Prefab("TopLeft", tile.transform);
		tile.tileTopRight = Prefab("TopRight", tile.transform);
		tile.tileBottom = Prefab("Bottom", tile.transform);
		tile.tileBottomLeft = Prefab("BottomLeft", tile.transform);
		tile.tileBottomRight = Prefab("BottomRight", tile.transform);
		tile.tileLeft = Prefab("Left", tile.transform);
		tile.tileRight = Prefab("Right", tile.transform);
		tile.tileMiddle = Prefab("Middle", tile.transform);
		tile.cropLevels = new CropTileMap[3];
		for (int c = 0; c < tile.cropLevels.Length; c++)
		{
			tile.cropLevels[c] = new CropTileMap { cropLevel = new Transform[5] };
			for (int l = 0; l < 5; l++)
			{
				tile.cropLevels[c].cropLevel[l] = Prefab((CropType)(c + 1) + "" + (l + 1), tile.transform).transform;
				tile.cropLevels[c].cropLevel[l].gameObject.SetActive(false);
			}
		}
		PrefabPool pool = new PrefabPool(tile.transform);
		pool.preloadAmount = 0;
		PoolManager.Pools["Objects"].CreatePrefabPool(pool);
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

	// A task's shared field, bound to the tree's variable of that name.
	public static V Shared<V>(string name) where V : SharedVariable, new()
	{
		return new V { Name = name, IsShared = true };
	}

	// The game's tasks as a tree on an object of their own, started; the tree's variables are given
	// here and read back by name.
	public static AdvancedBehaviorTree Tree(Task root, params SharedVariable[] variables)
	{
		ExternalBehaviorTree external = ScriptableObject.CreateInstance<ExternalBehaviorTree>();
		external.BehaviorSource.RootTask = root;
		foreach (SharedVariable variable in variables)
		{
			variable.IsShared = true;
			external.BehaviorSource.Variables.Add(variable);
		}
		AdvancedBehaviorTree behavior = new GameObject("Tree").AddComponent<AdvancedBehaviorTree>();
		behavior.ExternalBehavior = external;
		behavior.EnableBehavior();
		return behavior;
	}

	// The tasks ticked once as a tree, as the AITickManager ticks it; returns how the tree ended.
	public static TaskStatus Run(Task root, params SharedVariable[] variables)
	{
		AdvancedBehaviorTree tree = Tree(root, variables);
		AITickManager.Tick(tree);
		return tree.ExecutionStatus;
	}

	public static void Frames(int n)
	{
		for (int i = 0; i < n; i++)
		{
			Engine.RunFrame();
		}
	}

	// Game time passes at speed times the speed (a hundred by default); the physics step is widened
	// for it, as no job here runs on physics steps.
	public static void FastForward(float seconds, float speed = 100f)
	{
		float end = GameManager.InGameTimeGone + seconds;
		Time.timeScale = speed;
		Time.fixedDeltaTime = 1f;
		for (int i = 0; i < 100000 && GameManager.InGameTimeGone < end; i++)
		{
			Engine.RunFrame();
		}
		Assert.True(GameManager.InGameTimeGone >= end, "game time stood still at " + GameManager.InGameTimeGone + ", time scale " + Time.timeScale + ", money " + GameManager.Money + ", wagons " + GameUnits.UnitAmountByEntityType(EntityType.SettlerWagon) + ", city " + GameBuildings.CityLeft());
		Time.timeScale = 1f;
		Time.fixedDeltaTime = 0.02f;
	}
}
