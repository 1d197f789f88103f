using System.Linq;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

// The settler tests' part of the player: the game started and the hall founded as the player
// founds it, small trees of the game's own tasks where the designers' trees (not in the scene)
// would run them, and frames that give every settler its live ticks.
public static class SettlerScene
{
	// A new game on the seed, as the host starts it; the populations given are the scene's.
	public static void Start(string seed, params Population[] populations)
	{
		if (populations.Length == 0)
		{
			TestGame.Start(seed);
			return;
		}
		TestGame.Start(seed, (roots, prefabs) =>
		{
			GameCreatures gc = TestGame.Scene<GameCreatures>(roots);
			gc.populations = gc.populations.Concat(populations).ToArray();
		});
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
		TestGame.Frames(10);
		InputController.SelectedEntities.Clear();
		InputController.SelectedEntities.Add(wagon);
		UnitProfile.Instance.Settle();
		Engine.RunFrame();
		Click();
		Engine.RunFrame();
		return GameBuildings.halls[0];
	}

	// Frames of a second each: every settler's life ticks once in each (Human.UpdateCall); a little
	// more than a second, as the clock's float may round a second's step below the tick's second.
	public static void LiveTicks(int count)
	{
		Engine.FrameStep = 1.001f;
		TestGame.Frames(count);
	}

	// A resource type with its name and icons.
	public static ResourceType Resource(EntityType entityType)
	{
		GameLocalisation name = ScriptableObject.CreateInstance<GameLocalisation>();
		name.I18n = "resources/" + entityType.ToString().ToLower();
		GameSprite icon = ScriptableObject.CreateInstance<GameSprite>();
		return new ResourceType { entityType = entityType, name = entityType.ToString(), nameLocFile = name, icon = icon, iconSmall = icon };
	}

	// The game's resource types from now on, each with the trade price entry that
	// GameManager.Start gives the types it finds.
	public static void Resources(params ResourceType[] types)
	{
		GameResources.gr.resourceTypes = types;
		foreach (ResourceType type in types)
			GameManager.Instance.tradePrice[type.entityType] = 0f;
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
		T building = Program.Serialized(go.AddComponent<T>());
		building.entityType = entityType;
		building.inhabitants = new HomeSlot[homes];
		for (int i = 0; i < homes; i++)
		{
			building.inhabitants[i] = new HomeSlot();
		}
		Program.BuildingArea(go.transform, Vector3.one);
		BuildingType type = Program.Serialized(new BuildingType { entityType = entityType, buildTicks = 1 });
		type.templates = new GameEntityTypeTemplate[] { Program.Serialized(new BuildingTemplate { PrefabPoolName = "Buildings", Prefab = go, showInBuildMenu = false }) };
		return type;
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

	// A left click on the ground at the cursor as InputController takes it: the cursor over the
	// terrain for a frame, then the press and the release (TestGame.Click).
	public static void Click()
	{
		UICamera.hoveredObject = Terrain.activeTerrain.gameObject;
		Engine.RunFrame();
		TestGame.Click();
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
		AdvancedBehaviorTree tree = Program.Tree(go, TestGame.Parent<Sequence>(tasks));
		tree.RestartWhenComplete = restart;
		AITickManager.AddTree(tree);
		return tree;
	}
}
