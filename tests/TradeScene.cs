// The game data that the trade tests give the scene: two goods, the train
// station and a locomotive; a hall founded where the start's wagon stands, and the game's behaviour
// tree tasks assembled into small trees (the designers' tree assets are not there).
using System.Collections.Generic;
using System.Linq;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using PathologicalGames;
using UnityEngine;

public static class TradeScene
{
	public static ResourceType Wood;
	public static ResourceType Tools;

	// A new game on the seed, with the goods, the train station and a locomotive in the
	// scene's data.
	public static void Start(string seed)
	{
		TestGame.Start(seed, AddData);
	}

	static void AddData(List<GameObject> roots, Transform prefabs)
	{
		// Wood buys at 10 and sells at 5, tools at 40 and 20.
		Wood = Good(EntityType.WoodenPlank, "wood", 10, 5);
		Tools = Good(EntityType.Hammer, "tools", 40, 20);
		GameResources gr = TestGame.Scene<GameResources>(roots);
		gr.resourceTypes = gr.resourceTypes.Concat(new[] { Wood, Tools }).ToArray();
		GameBuildings gb = TestGame.Scene<GameBuildings>(roots);
		gb.buildingTypes = gb.buildingTypes.Concat(new[] { TrainStationType(prefabs) }).ToArray();
		PoolManager.Pools["Trains"].CreatePrefabPool(new PrefabPool(Locomotive(prefabs).transform) { preloadAmount = 0 });
	}

	static ResourceType Good(EntityType type, string name, int price, int sellPrice)
	{
		ResourceType r = Program.Serialized(new ResourceType { entityType = type, name = name, price = price, sellPrice = sellPrice, StackAmount = 100, defaultSlotType = SlotType.ForStorage });
		r.icon = ScriptableObject.CreateInstance<GameSprite>();
		r.icon.spriteName = "res_icon_" + name;
		r.nameLocFile = ScriptableObject.CreateInstance<GameLocalisation>();
		r.nameLocFile.I18n = "resource/" + name;
		return r;
	}

	// The train station, built on two pieces of the track; the art is not there.
	static BuildingType TrainStationType(Transform prefabs)
	{
		GameObject go = Program.Child(prefabs, "TrainStation");
		TrainStation station = Program.Serialized(go.AddComponent<TrainStation>());
		station.entityType = EntityType.TrainStation;
		station.doorPosition = Program.Child(go.transform, "Door").transform;
		station.visitorDropPosition = Program.Child(go.transform, "VisitorDrop").transform;
		Program.BuildingArea(go.transform, new Vector3(8f, 1f, 20f));
		BuildingType type = Program.Serialized(new BuildingType { entityType = EntityType.TrainStation, buildTicks = 1 });
		type.requiredPopulation = new BuildingPopulation { population = ScriptableObject.CreateInstance<Population>() };
		type.templates = new GameEntityTypeTemplate[] { Program.Serialized(new BuildingTemplate { PrefabPoolName = "Buildings", Prefab = go, showInBuildMenu = false }) };
		return type;
	}

	// A locomotive that rides the track at 20 a second and halts 2 seconds at a station; nothing in
	// the game spawns one (its spawner is not there), so it is test data.
	static GameObject Locomotive(Transform prefabs)
	{
		GameObject go = Program.Child(prefabs, "Locomotive");
		Locomotive locomotive = go.AddComponent<Locomotive>();
		locomotive.cartTransform = go.transform;
		locomotive.speed = 20f;
		locomotive.haltTime = 2f;
		locomotive.wheelAnimation = go.AddComponent<Animation>();
		locomotive.smoke = Program.Child(go.transform, "Smoke").AddComponent<ParticleSystem>();
		return go;
	}

	// A station on the given pieces at the given fractions of them, as its ghost hands them over
	// (GhostTrainStation.OnStartBuild), built where the first piece is, in the hall's city.
	public static TrainStation Station(Hall hall, ZenFulcrum.Track.Track first, float firstDistance, ZenFulcrum.Track.Track second, float secondDistance)
	{
		TrainStation station = (TrainStation)GameBuildings.SpawnBuilding(GameBuildings.GetBuildingTypeByEntityType(EntityType.TrainStation), 0, first.TrackAbsoluteStart.position, Quaternion.identity, 100, hall.EntityId);
		station.firstTrack = first;
		station.firstTrackDistance = firstDistance;
		station.secondTrack = second;
		station.secondTrackDistance = secondDistance;
		return station;
	}

	// The scene's train (LevelController.train): a locomotive as fast as its wagons (5 a second)
	// with two wagons behind it, 10 apart, each able to show a wood wagon with a stack of four
	// planks (the art is not there), and a tree of the game's train tasks that ticks as the game's
	// trees do.
	public static TrainController Train(Vector3 at, Task root, params SharedVariable[] variables)
	{
		GameObject go = new GameObject("Train");
		go.SetActive(false);
		go.transform.position = at;
		go.AddComponent<Seeker>();
		AdvancedBehaviorTree tree = Program.Tree(go, root, variables);
		TrainController train = go.AddComponent<TrainController>();
		train.speed = 5f;
		List<GameObject> wagons = new List<GameObject>();
		for (WagonController wagon = null, front = null; wagons.Count < 2; front = wagon)
		{
			GameObject w = new GameObject("Wagon" + (wagons.Count + 1));
			w.SetActive(false);
			w.transform.position = at - Vector3.forward * 10f * (wagons.Count + 1);
			w.AddComponent<Seeker>();
			wagon = w.AddComponent<WagonController>();
			wagon.lok = train;
			wagon.frontWagon = front;
			if (front == null)
			{
				train.firstWagon = wagon;
			}
			else
			{
				front.backWagon = wagon;
			}
			GameObject body = Program.Child(w.transform, "WoodWagon");
			GameObject stack = Program.Child(body.transform, "WoodStack");
			for (int i = 0; i < 4; i++)
			{
				Program.Child(stack.transform, "Plank" + i);
			}
			WagonResourceInfo planks = new WagonResourceInfo { Resource = EntityType.WoodenPlank, StackRoot = stack, StackItems = new GameObject[0] };
			wagon.wagonInfos = new WagonTypeInfo[] { new WagonTypeInfo { type = WagonType.Wood, gameobject = body, wagonLength = 6f, resourceInfos = new WagonResourceInfo[] { planks } } };
			wagons.Add(w);
		}
		go.SetActive(true);
		wagons.ForEach(w => w.SetActive(true));
		AITickManager.AddTree(tree);
		return train;
	}

	// The track's pieces from the first on.
	public static List<ZenFulcrum.Track.Track> Track()
	{
		List<ZenFulcrum.Track.Track> pieces = new List<ZenFulcrum.Track.Track>();
		for (ZenFulcrum.Track.Track t = TrainTrackGenerator.FirstTrack; t != null; t = t.NextTrack)
		{
			pieces.Add(t);
		}
		return pieces;
	}

	// The hall that the settler wagon founds, where the wagon stands (GameBuildings.SpawnBuilding, as
	// SettlerWagon.Settle spawns it); the camera looks at it, so it is the current city.
	public static Hall FoundHall()
	{
		return FoundHall(WorldEventHandler.Instance.Units.Get()[0].CachedTransform.position);
	}

	public static Hall FoundHall(Vector3 at)
	{
		Hall hall = TestGame.Hall(at);
		TestGame.Frames(2);
		return hall;
	}

	// The hall's tree runs the hall task (its buildingObject bound to the hall) in the next frame.
	public static void HallTask(Hall hall, Task task)
	{
		AdvancedBehaviorTree hallTree = hall.GetComponent<AdvancedBehaviorTree>();
		hallTree.ExternalBehavior = Program.TreeAsset(task, new SharedObject { Name = "buildingObject", Value = hall });
		hallTree.EnableBehavior();
		TestGame.Frames(1);
	}

	// The hall's tree sends a trader (HallTraderSpawner), and the trader's tree trades at the hall
	// (TraderDoTrades) and leaves (WagonDespawn); the hall's tree holds only its task, and the
	// trader's binds traderObject to its wagon as the asset binds it to the prefab's own.
	public static TraderWagon Trader(Hall hall)
	{
		HallTask(hall, new HallTraderSpawner { buildingObject = TestGame.Variable<SharedObject>("buildingObject"), spawnRadius = 20f });
		TraderWagon trader = WorldEventHandler.Instance.Units.Get().OfType<TraderWagon>().Last();
		AdvancedBehaviorTree tree = trader.GetComponent<AdvancedBehaviorTree>();
		tree.ExternalBehavior = Program.TreeAsset(TestGame.Parent<Sequence>(new TraderDoTrades { traderObject = TestGame.Variable<SharedObject>("traderObject") },
			new WagonDespawn { traderObject = TestGame.Variable<SharedObject>("traderObject") }), new SharedObject { Name = "traderObject", Value = trader });
		tree.EnableBehavior();
		return trader;
	}

	// A contract for the hall's city with a payment of 2000 and a penalty of 500, two days to
	// deliver and a day's offer, as a save brings it into GameContracts; accepted at the given hour
	// unless that is 0 (an offer).
	public static Contract Contract(Hall hall, ContractType type, int amount, int acceptedAtHour)
	{
		Contract contract = new Contract(type, ContractComplexity.Normal, hall.EntityId)
		{
			resType = type == ContractType.Item ? Wood : null, amount = amount, payment = 2000, penalty = 500,
			hoursToComplete = 48, hoursOfferEnds = 24, createdAtHour = GameWeather.Instance.HoursInGame,
			accepted = acceptedAtHour != 0, acceptedAtHour = acceptedAtHour
		};
		GameContracts.Instance.contractList.Add(contract);
		return contract;
	}

	// What the building holds of the good in all its storage places.
	public static float Stock(Building building, ResourceType good)
	{
		return building.storage.Where(s => s.ResourceType == good).Sum(s => s.Amount);
	}

}
