using System.Collections.Generic;
using System.Linq;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

// The settler tests' part of the player: the game started and the hall founded as the player
// founds it, small trees of the game's own tasks where the designers' trees (not in the scene)
// would run them, and frames that give every settler its live ticks.
public static class SettlerScene
{
	// What the game logged as errors or exceptions since the last start.
	public static readonly List<string> Errors = new List<string>();

	// A new game on the seed, as the host starts it; the populations given are the scene's.
	public static void Start(string seed, params Population[] populations)
	{
		// A game that a failed test left running is quit first, as the player quits it.
		if (GameManager.GameStarted && GameManager.Instance != null)
		{
			Program.Quit();
		}
		Application.logMessageReceived -= Collect;
		Application.logMessageReceived += Collect;
		Errors.Clear();
		Engine.Reset();
		if (populations.Length > 0)
		{
			Program.SceneData = (roots, prefabs) =>
			{
				GameCreatures gc = roots.Find(r => r.name == "GameManager").GetComponent<GameCreatures>();
				gc.populations = gc.populations.Concat(populations).ToArray();
			};
		}
		try
		{
			Program.Start(seed);
		}
		finally
		{
			Program.SceneData = null;
		}
	}

	static void Collect(string message, string stackTrace, LogType type)
	{
		if (type == LogType.Error || type == LogType.Exception)
		{
			Errors.Add(message);
		}
	}

	// Starts a new game on the seed and founds the hall with the start's wagon.
	public static Hall Found(string seed)
	{
		Start(seed);
		return Settle();
	}

	// Founds the hall with the start's wagon as the player does: the wagon clicked, the settle
	// button (UnitProfile.Settle), the hall's ghost at the cursor (the screen's centre, where the
	// camera looks at the wagon) and a click on the ground. The wagon's tree is missing: a small
	// one of the game's tasks settles it where it was told to.
	public static Hall Settle()
	{
		SettlerWagon wagon = (SettlerWagon)WorldEventHandler.Instance.Units.Get()[0];
		SettleTree(wagon);
		Frames(10);
		InputController.SelectedEntities.Clear();
		InputController.SelectedEntities.Add(wagon);
		UnitProfile.Instance.Settle();
		Engine.RunFrame();
		Click();
		Engine.RunFrame();
		return GameBuildings.halls[0];
	}

	// Frames of a second each: every settler's life ticks once in each (Human.UpdateCall).
	public static void LiveTicks(int count)
	{
		Engine.FrameStep = 1f;
		Frames(count);
	}

	// A resource type with its name.
	public static ResourceType Resource(EntityType entityType)
	{
		GameLocalisation name = ScriptableObject.CreateInstance<GameLocalisation>();
		name.I18n = "resources/" + entityType.ToString().ToLower();
		return new ResourceType { entityType = entityType, name = entityType.ToString(), nameLocFile = name };
	}

	// A population level with the given needs, locked until they have been produced; its homes
	// are set once their types exist.
	public static Population Population(PopulationType type, params GameType[] needs)
	{
		Population population = ScriptableObject.CreateInstance<Population>();
		population.type = type;
		population.attributes = new GameAttribute[0];
		population.needs = needs;
		population.homeBuildings = new BuildingType[0];
		population.religionBuildings = new BuildingType[0];
		return population;
	}

	// A building type of the towns, finished by one build tick, with home slots; its prefab holds
	// what the Building code reaches, the art is not there.
	public static BuildingType Building<T>(EntityType entityType, int homes) where T : Building
	{
		GameObject go = new GameObject(entityType.ToString());
		go.SetActive(false);
		T building = go.AddComponent<T>();
		building.entityType = entityType;
		building.fireLights = new GameObject[0];
		building.fireTop = new ParticleSystem[0];
		building.fireSmoke = new ParticleSystem[0];
		building.slotPositions = new StorageSlotPosition[0];
		building.workPositions = new BuildingWorkPosition[0];
		building.jobs = new HumanJob[0];
		building.inhabitants = new HomeSlot[homes];
		for (int i = 0; i < homes; i++)
		{
			building.inhabitants[i] = new HomeSlot();
		}
		building.HalloweenGos = new GameObject[0];
		building.buildProgressViews = new BuildProgressView[0];
		building.smokeParticles = new ParticleSystem[0];
		building.occupiePositions = new OccupiePosition[0];
		building.onPlaceSpawnObjects = new BuildingSpawnObject[0];
		building.buildingObjects = new GameObject[0];
		building.placeWarningBgRenderer = Part<MeshRenderer>(go, "PlaceWarningBg");
		building.placeWarningBgRenderer.sharedMaterial = new Material((Shader)null);
		building.placeWarningStripesRenderer = Part<MeshRenderer>(go, "PlaceWarningStripes");
		building.placeWarningStripesRenderer.sharedMaterial = new Material((Shader)null);
		BuildingAreaResizer area = Part<BuildingAreaResizer>(go, "BuildingArea");
		area.buildingAreaCollider = area.gameObject.AddComponent<BoxCollider>();
		area.stripeTransform = Part<Transform>(area.gameObject, "Stripes");
		BuildingType type = new BuildingType { entityType = entityType, buildTicks = 1, buildResources = new GameResource[0], onPlaceResources = new OnPlaceResource[0], onSecondPlaceResources = new OnPlaceResource[0], onBuildingFinishedTransports = new SlotTypeResource[0], onWorkerInsideSounds = new SoundItem[0] };
		type.templates = new GameEntityTypeTemplate[] { new BuildingTemplate { PrefabPoolName = "Buildings", Prefab = go, showInBuildMenu = false, bakeResults = new TemplateBakeResult[0] } };
		return type;
	}

	static T Part<T>(GameObject parent, string name) where T : Component
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		return go.GetComponent<T>() ?? go.AddComponent<T>();
	}

	// The types into the game's list (GameBuildings looks buildings' types up there).
	public static void AddBuildingTypes(params BuildingType[] types)
	{
		GameBuildings.gb.buildingTypes = GameBuildings.gb.buildingTypes.Concat(types).ToArray();
	}

	// A value the same on every difficulty.
	public static DifficultyFloat Value(float value)
	{
		return new DifficultyFloat { easy = value, normal = value, hard = value };
	}

	public static void Frames(int count)
	{
		for (int i = 0; i < count; i++)
		{
			Engine.RunFrame();
		}
	}

	// A left click on the ground at the cursor as InputController takes it: the cursor over the
	// terrain, the press keeps its screen point, the release tries to build.
	public static void Click()
	{
		UICamera.hoveredObject = Terrain.activeTerrain.gameObject;
		Engine.RunFrame();
		WorldEventHandler w = WorldEventHandler.Instance;
		w.InputRotateTriggerVector.Set(w.InputScreenVector.Get());
		w.Build.TryStart();
	}

	// The corners of a square site of the given side around the point, as the ghost hands them on.
	public static Vector2[] Corners(Vector3 center, float side)
	{
		float h = side / 2f;
		return new Vector2[] { new Vector2(center.x - h, center.z - h), new Vector2(center.x + h, center.z - h), new Vector2(center.x + h, center.z + h), new Vector2(center.x - h, center.z + h) };
	}

	// The wagon's part of its tree: settle once SettleHere has marked it.
	public static void SettleTree(SettlerWagon wagon)
	{
		SharedObject settler = new SharedObject { Value = wagon };
		Tree(wagon.gameObject, true, new SettlerIsSettleDown { settlerObject = settler }, new SettlerSettleDown { settlerObject = settler });
	}

	// A tree of the given tasks in sequence on the object, ticked by the AITickManager; one that
	// restarts runs again whenever it ends.
	public static AdvancedBehaviorTree Tree(GameObject go, bool restart, params Task[] tasks)
	{
		ExternalBehaviorTree external = ScriptableObject.CreateInstance<ExternalBehaviorTree>();
		external.BehaviorSource.RootTask = Parent<Sequence>(tasks);
		AdvancedBehaviorTree tree = go.AddComponent<AdvancedBehaviorTree>();
		tree.RestartWhenComplete = restart;
		tree.ExternalBehavior = external;
		AITickManager.AddTree(tree);
		return tree;
	}

	public static T Parent<T>(params Task[] tasks) where T : ParentTask, new()
	{
		T parent = new T();
		foreach (Task task in tasks)
		{
			parent.AddChild(task);
		}
		return parent;
	}
}
