using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using Pathfinding;
using UnityEngine;

// The game data that the crime and party tests need, built as the scene's data would be: types
// with placeholder prefabs.
public static class CrimeScene
{
	static Transform prefabs;

	// A new game as the host starts it; data is the scene data of a test, given the scene's root
	// objects before they are switched on.
	public static void Start(string seed, Action<List<GameObject>> data = null)
	{
		TestGame.Start(seed, (roots, scenePrefabs) =>
		{
			prefabs = scenePrefabs;
			if (data != null)
			{
				data(roots);
			}
		});
	}

	// A building type with one placeholder prefab that holds the building's component.
	public static BuildingType AddBuildingType<T>(EntityType entityType, Action<T> set = null) where T : Building
	{
		BuildingType type = GameBuildings.gb.buildingTypes.FirstOrDefault(t => t.entityType == entityType);
		if (type != null)
		{
			return type;
		}
		GameObject go = Program.Child(prefabs, entityType.ToString());
		T building = go.AddComponent<T>();
		building.entityType = entityType;
		// Its body, on the buildings' layer (where a body stands is no water).
		go.layer = 10;
		go.AddComponent<BoxCollider>().size = new Vector3(6f, 4f, 6f);
		Program.BuildingArea(go.transform, new Vector3(8f, 1f, 8f));
		Program.Serialized(building);
		if (set != null)
		{
			set(building);
		}
		type = new BuildingType { entityType = entityType, buildTicks = 10 };
		Program.Serialized(type);
		type.templates = new GameEntityTypeTemplate[] { Program.Serialized(new BuildingTemplate { PrefabPoolName = "Buildings", Prefab = go }) };
		GameBuildings.gb.buildingTypes = GameBuildings.gb.buildingTypes.Concat(new[] { type }).ToArray();
		GameManager.entityTypeToGameEntityType[entityType] = type;
		return type;
	}

	// A human type with one template, whose placeholder prefab holds the human's component (T) and
	// the parts the code reaches: its path agent, trigger, bones and circles.
	public static HumanType AddHumanType<T>(EntityType entityType, JobType job, Action<HumanType> set = null) where T : Human
	{
		HumanType type = GameCreatures.gc.humanTypes.FirstOrDefault(t => t.entityType == entityType);
		if (type != null)
		{
			return type;
		}
		GameObject go = Program.Child(prefabs, entityType.ToString());
		go.layer = 9;
		go.AddComponent<Seeker>();
		go.AddComponent<AIPathAgent>();
		go.AddComponent<Animator>();
		T human = Program.Serialized(go.AddComponent<T>());
		human.entityType = entityType;
		GameObject trigger = Program.Child(go.transform, "Trigger");
		trigger.layer = 14;
		trigger.AddComponent<SphereCollider>().radius = 1f;
		trigger.AddComponent<CreatureTrigger>().creature = human;
		foreach (string part in new string[] { "hatBone", "spineItemBone", "rightHandBone", "leftHandBone" })
		{
			typeof(Human).GetField(part).SetValue(human, Program.Child(go.transform, part).transform);
		}
		foreach (string part in new string[] { "coltGO", "rifleGO", "selectCircle", "lawmanCircle", "gunslingerCircle", "banditCircle", "soldierCircle", "shineParticle", "flies" })
		{
			GameObject partGo = Program.Child(go.transform, part);
			partGo.SetActive(false);
			typeof(Human).GetField(part).SetValue(human, partGo);
		}
		HumanTemplate template = Program.Serialized(new HumanTemplate { PrefabPoolName = "Humans", Prefab = go, materials = new Material[] { new Material((Shader)null) } });
		type = Program.Serialized(new HumanType { entityType = entityType, jobType = job, templates = new GameEntityTypeTemplate[] { template } });
		if (set != null)
		{
			set(type);
		}
		GameCreatures.gc.humanTypes = GameCreatures.gc.humanTypes.Concat(new[] { type }).ToArray();
		GameCreatures.gc.humanTemplates = GameCreatures.gc.humanTemplates.Concat(new[] { template }).ToArray();
		GameManager.entityTypeToGameEntityType[entityType] = type;
		return type;
	}

	// A human of the type, placed as the settler wagon places its people.
	public static T Human<T>(EntityType entityType, Vector3 at, int homeTownId) where T : Human
	{
		Human human = GameCreatures.CreateHuman(entityType);
		human.CachedTransform.position = at;
		human.homeTownEntityId = homeTownId;
		human.hired = human.HumanType.hireAtStart;
		CellObject2 cellObject = GameUtils.ObjectPool.ListObjectPool<CellObject2>.Claim().Initialize(human.HumanType, 1, human.templateIndex, at, Quaternion.identity, ProceduralMap.Instance.GetBiomByPoint(at));
		cellObject.Place(human);
		return (T)human;
	}

	// The wanted levels (the scene's data): no bounty first, then 100 for a minute and 500 for two.
	public static void WantedLevels(List<GameObject> roots)
	{
		TestGame.Scene<GameManager>(roots).wantedLevels = new WantedLevel[]
		{
			new WantedLevel { bounty = 0, jailTime = 30f },
			new WantedLevel { bounty = 100, jailTime = 60f },
			new WantedLevel { bounty = 500, jailTime = 120f, hungAfterJailTime = true }
		};
	}

	// The town's sheriff station (built as far as buildProgress): its jail cell (work position 0)
	// behind its door.
	public static Sheriff Sheriff(Hall hall, Vector3 offset, int buildProgress = 100)
	{
		BuildingType type = AddBuildingType<Sheriff>(EntityType.Sheriff, b =>
		{
			b.doorPosition = Program.Child(b.transform, "Door").transform;
			b.doorPosition.localPosition = new Vector3(0f, 0f, 3f);
			b.workPositions = new BuildingWorkPosition[] { Program.Serialized(new BuildingWorkPosition(b, Program.Child(b.transform, "Cell").transform)) };
		});
		return TestGame.Spawn<Sheriff>(type, hall, offset, buildProgress);
	}

	// The town's gibbet: the rope (its open and its ready loop, the beam's bone and the rope's end)
	// over the place where the body hangs (work position 1), and the trap door's animation.
	public static Gibbet Gibbet(Hall hall, Vector3 offset)
	{
		BuildingType type = AddBuildingType<Gibbet>(EntityType.Gibbet, g =>
		{
			g.workPositions = new BuildingWorkPosition[] { Program.Serialized(new BuildingWorkPosition(g, Program.Child(g.transform, "Stairs").transform)), Program.Serialized(new BuildingWorkPosition(g, Program.Child(g.transform, "Rope").transform)) };
			g.openloop = Program.Child(g.transform, "OpenLoop").transform;
			g.rdyloop = Program.Child(g.transform, "ReadyLoop").transform;
			g.bone1 = Program.Child(g.transform, "Beam").transform;
			g.bone2 = Program.Child(g.bone1, "RopeEnd").transform;
			g.buildingAnimations = new BuildingAnimation[] { new BuildingAnimation { animation = g.gameObject.AddComponent<Animation>(), animationClip = "gibbet__door_fall" } };
		});
		return TestGame.Spawn<Gibbet>(type, hall, offset);
	}

	// A settler of the town (a laborer), beside its hall.
	public static Human Settler(Hall hall)
	{
		return Human<Human>(EntityType.Laborer, hall.CachedTransform.position + new Vector3(10f, 0f, 0f), hall.EntityId);
	}

	// A tree of the game's tasks (the designers' trees are not there) run for the entity by the
	// AITickManager, with the entity in its variable ("human" or "building").
	public static AdvancedBehaviorTree Tree(GameEntity entity, Task root, params SharedVariable[] variables)
	{
		string name = entity is Human ? "human" : "building";
		GameObject go = new GameObject("Tree");
		go.SetActive(false);
		AdvancedBehaviorTree behavior = Program.Tree(go, root, new SharedVariable[] { new SharedObject { Name = name } }.Concat(variables).ToArray());
		behavior.SetVariableValue(name, entity);
		go.SetActive(true);
		AITickManager.AddTree(behavior);
		return behavior;
	}

	public static SharedObject HumanVariable()
	{
		return TestGame.Variable<SharedObject>("human");
	}

	// The parties' data on the scene's GameParties (before its Awake sorts the events): the gang
	// and the tribe event that a test gives, a gang's and two tribes' names; a minute to answer a
	// request.
	public static void Parties(List<GameObject> roots, GangEvent gang, IndianEvent tribe)
	{
		GameParties parties = TestGame.Scene<GameParties>(roots);
		parties.requestDuration = 60f;
		parties.gangEvents = gang == null ? new GangEvent[0] : new GangEvent[] { gang };
		parties.indianEvents = tribe == null ? new IndianEvent[0] : new IndianEvent[] { tribe };
		HumanName[] men = new HumanName[] { new HumanName("Red", "Cloud") }, women = new HumanName[] { new HumanName("Morning", "Star") };
		parties.partyNamesList.names = new PartyName[]
		{
			new PartyName { name = "Dalton Gang", type = GamePartyType.Gang, membersMale = men, membersFemale = new HumanName[0] },
			new PartyName { name = "Apache", type = GamePartyType.Indian, membersMale = men, membersFemale = women },
			new PartyName { name = "Sioux", type = GamePartyType.Indian, membersMale = men, membersFemale = women }
		};
	}

	// A camp's object type: its placeholder prefab holds the campfire (T) as the scene's campfire
	// prefab holds it, its border and, for a party's camp, its two levels (the first grown to at
	// the start) with members.
	public static void AddCampType<T>(EntityType entityType, int members) where T : Campfire
	{
		T camp = Program.Serialized(Program.Campfire<T>(prefabs, entityType.ToString(), entityType));
		GameObject go = camp.gameObject;
		camp.borderTool = go.AddComponent<BorderTool>();
		FieldInfo levels = typeof(T).GetField("levels");
		if (levels != null)
		{
			levels.SetValue(camp, new IndianCampLevel[] { Program.Serialized(new IndianCampLevel()), Program.Serialized(new IndianCampLevel { maxTribeMembers = members }) });
		}
		ObjectType type = new ObjectType { entityType = entityType, templates = new GameEntityTypeTemplate[] { Program.Serialized(new GameEntityTypeTemplate { PrefabPoolName = "Objects", Prefab = go }) } };
		GameObjects.Instance.objectTypes = GameObjects.Instance.objectTypes.Concat(new[] { type }).ToArray();
		GameManager.entityTypeToGameEntityType[entityType] = type;
	}

	// A town's territory sizes and their prices (the scene's data): a first and two larger ones.
	public static void Territories(List<GameObject> roots)
	{
		GameManager gm = TestGame.Scene<GameManager>(roots);
		gm.territorySizes = new int[] { 40, 50, 60 };
		gm.territoryPrices = new int[] { 0, 500, 1000 };
	}

	// A town's bandit camp (the old kind, of the scene's camp events): the camp event that comes at
	// once, two tents and two defenders, its tent and camp types and its bandits.
	public static void BanditCamps(List<GameObject> roots)
	{
		GameManager gm = TestGame.Scene<GameManager>(roots);
		gm.banditCampEvents = new BanditCampEvent[] { new BanditCampEvent { cooldown = 600f, maxCamps = 1, minBuildings = 2, maxBuildings = 2, maxDefenders = 2, defenderCooldown = 60f } };
		gm.banditEvents = new BanditEvent[0];
	}

	public static void BanditCampTypes()
	{
		AddHumanType<Human>(EntityType.Bandit, JobType.Bandit, t => { t.isNPC = true; t.hireAtStart = false; });
		AddBuildingType<Bandittent>(EntityType.Bandittent);
		AddCampType<BanditCampfire>(EntityType.BanditCampfire, 0);
	}

	// The gangs' members and camp: a camp of three bandits.
	public static void Gangs()
	{
		AddHumanType<Bandit>(EntityType.BanditNew, JobType.Bandit, t => { t.isNPC = true; t.hireAtStart = false; });
		AddCampType<BanditCampfireNew>(EntityType.BanditCampfireNew, 3);
	}

	// The tribes' chiefs (men) and members (women, who ride no horse) and camp: a chief and two.
	public static void Tribes()
	{
		AddHumanType<Indian>(EntityType.IndianChief, JobType.Bandit, t => { t.isNPC = true; t.hireAtStart = false; });
		AddHumanType<Indian>(EntityType.Indian, JobType.Bandit, t => { t.isNPC = true; t.hireAtStart = false; ((HumanTemplate)t.templates[0]).Sex = HumanSex.Female; });
		AddCampType<IndianCampfire>(EntityType.IndianCampfire, 2);
	}

	// Frames until the parties' minute checks have made count parties: frames of 20 s of real time
	// (as slow frames of the player: the game's time goes on by a third of a second each), since
	// the checks' clock goes on from the last game's, as the player's real time does.
	public static void RunUntilParties(int count)
	{
		Engine.FrameStep = 20f;
		TestGame.FramesWhile(2000, () => GameParties.Parties.Count < count);
	}

	// The point of the grassland cell nearest the map's centre, on the ground.
	public static Vector3 Ground()
	{
		Vector3 centre = ProceduralMap.Instance.Center;
		Vector2 p = ProceduralMap.MapCenters.Where(c => c.biome == Biome.Grassland).OrderBy(c => Vector2.Distance(c.point, new Vector2(centre.x, centre.z))).First().point;
		Vector3 point = new Vector3(p.x, 0f, p.y);
		point.y = Terrain.activeTerrain.SampleHeight(point);
		return point;
	}
}
