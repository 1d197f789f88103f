using System.Linq;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using Xunit;
using static ProductionScene;
using static TestGame;

// Storage, production and transport in a town founded from the start's settler wagon: a warehouse
// and a sawmill (two logs make a plank), its settlers as worker and carriers, run through the
// game's own methods and the tasks that its job trees are made of.
public class ProductionTests
{
	static string[] Slots(Building b)
	{
		return b.storage.Select(s => s.ResourceType + " " + s.Amount + " at " + s.PositionIndex).ToArray();
	}

	static int Transports(EntityType type, int from, int to)
	{
		return GameTransports.TransportList.Count(t => t.ResourceEntityType == type && t.FromId == from && t.ToEntityId == to);
	}

	// A warehouse fills its places a stack at a time, each place showing its stack; full, it refuses
	// more and keeps what it has; goods go out from the newest stack first, an emptied place gives
	// its stack back; goods promised to transports are not available; a good held to fewer places
	// or blacklisted finds less or no space.
	[Fact]
	public void AWarehouseKeepsGoodsInStacksOnItsPlacesAndHandsThemOut()
	{
		Start("5");
		Hall hall = Settle();
		Warehouse warehouse = Spawn<Warehouse>(WarehouseType, hall, new Vector3(-12f, 0f, 0f));
		Assert.Contains(warehouse, hall.storageBuildings);

		Assert.True(warehouse.AddResource(null, EntityType.Log, 25f));
		Assert.Equal(new[] { "Log 10 at 0", "Log 10 at 1", "Log 5 at 2" }, Slots(warehouse));
		Assert.Equal(new[] { 10, 10, 5 }, warehouse.storage.Select(s => Pieces(s.stackBaker)));
		Assert.Equal(warehouse.slotPositions[2].positionTransform.position, warehouse.storage[2].stackBaker.transform.position);
		Assert.False(warehouse.AddResource(null, EntityType.Log, 10f));
		Assert.Equal(30f, warehouse.GetAmountOfStorageResource(EntityType.Log, SlotType.ForStorage));

		ResourceStackBaker third = warehouse.storage[2].stackBaker;
		Assert.Equal(0f, warehouse.TakeResource(EntityType.Log, 12f, SlotType.ForStorage));
		Assert.Equal(new[] { "Log 10 at 0", "Log 8 at 1" }, Slots(warehouse));
		Assert.Equal(8, Pieces(warehouse.storage[1].stackBaker));
		Assert.False(third.gameObject.activeSelf);

		GameTransports.AddTransports("pickups", hall.EntityId, warehouse.EntityId, 0, EntityType.Log, 3);
		Assert.Equal(15f, warehouse.ResourceAmountIsAvailable(EntityType.Log, SlotType.ForStorage));
		Assert.False(warehouse.ResourceIsAvailable(EntityType.Log, 16f, SlotType.ForStorage));
		// Room for logs in their places and the free one, only in theirs once held to two places;
		// a free place for planks until they are blacklisted.
		Assert.Equal(12f, warehouse.SpaceAmountForResource(EntityType.Log, SlotType.ForStorage));
		warehouse.SetSlotAmount(EntityType.Log, 2);
		Assert.Equal(2f, warehouse.SpaceAmountForResource(EntityType.Log, SlotType.ForStorage));
		Assert.True(warehouse.SpaceForResource(EntityType.WoodenPlank, 10, SlotType.ForStorage));
		warehouse.AddToBlackList(EntityType.WoodenPlank);
		Assert.False(warehouse.SpaceForResource(EntityType.WoodenPlank, 1, SlotType.ForStorage));
		// More asked than there is: all goes, the rest is owed.
		Assert.Equal(12f, warehouse.TakeResource(EntityType.Log, 30f, SlotType.ForStorage));
		Assert.Empty(warehouse.storage);
		TestGame.End();
	}

	// A settler (in his live tick) takes the sawmill's free job and becomes its sawyer, the others
	// stay laborers; his cycle (the job tree's tasks) takes a place at the saw with his axe and two
	// of the delivered logs, makes a plank that goes to the sawmill's store, then leaves the saw; the
	// plank counts as produced and raises the sawmill's effectivity, and about a minute later the
	// sawmill asks for it to be carried off.
	[Fact]
	public void ASettlerTakesTheSawmillsJobAndTurnsLogsIntoAPlank()
	{
		Start("5");
		Hall hall = Settle();
		Building sawmill = Spawn<Building>(SawmillType, hall, new Vector3(12f, 0f, 0f));
		TestGame.FramesWhile(60, () => sawmill.jobs[0].employeeId == 0);
		Human worker = GameCreatures.Humans.Single(h => h.jobBuilding == sawmill);
		Assert.Equal(Sawyer, worker.Job);
		Assert.Equal(worker.EntityId, sawmill.jobs[0].employeeId);
		Assert.Equal(2, GameCreatures.Humans.Count(h => h.Job == JobType.Laborer && h.jobBuilding == null));
		Assert.True(sawmill.AddResource(null, EntityType.Log, 3f, SlotType.ForConsumption));

		Assert.Equal(TaskStatus.Success, Run(worker, sawmill,
			new BuildingCanProduce { buildingObject = Variable<SharedObject>("building") },
			new BuildingGetFreeWorkposition { buildingObject = Variable<SharedObject>("building"), resultPosition = Variable<SharedSystemObject>("workPosition") },
			new HumanOccupieWorkposition { humanObject = Variable<SharedObject>("human"), workPositionObject = Variable<SharedSystemObject>("workPosition"), value = true },
			new HumanSetJobItem { humanObject = Variable<SharedObject>("human"), jobItem = JobItem.Axe },
			new HumanTakeResourceFromBuildingByTransport { humanObject = Variable<SharedObject>("human"), buildingObject = Variable<SharedObject>("building"), getResource = new GameResource(Log) { Amount = 2f }, getSlotType = SlotType.ForConsumption, dontShowCarrying = true }));
		Assert.Same(worker, sawmill.workPositions[0].occupiedBy);
		Assert.True(worker.jobItems[JobItem.Axe].go.activeSelf);
		Assert.Equal(new[] { "Log 1 at 0" }, Slots(sawmill));

		Assert.Equal(TaskStatus.Success, Run(worker, sawmill,
			new HumanSetCarrying { humanObject = Variable<SharedObject>("human"), setResource = new GameResource(Plank) { Amount = 1f }, produced = true },
			new HumanAddResourceToBuildingTask { humanObject = Variable<SharedObject>("human"), buildingObject = Variable<SharedObject>("building"), setSlotType = SlotType.ForStorage },
			new HumanUnsetJobItem { humanObject = Variable<SharedObject>("human") },
			new HumanOccupieWorkposition { humanObject = Variable<SharedObject>("human"), value = false }));
		Assert.Equal(new[] { "Log 1 at 0", "WoodenPlank 1 at 1" }, Slots(sawmill));
		Assert.True(GameResources.ResourceAlreadyProduced(Plank));
		Assert.Equal(SawmillType.productionEffectivity, sawmill.ProductionEffectivity);
		Assert.False(worker.HasCarryResource);
		Assert.False(worker.jobItems[JobItem.Axe].go.activeSelf);
		Assert.False(sawmill.workPositions[0].occupied);

		Time.timeScale = 10f;
		TestGame.FramesWhile(300, () => Transports(EntityType.WoodenPlank, sawmill.EntityId, 0) == 0);
		Assert.Equal(1, Transports(EntityType.WoodenPlank, sawmill.EntityId, 0));
		TestGame.End();
	}

	// A laborer looking for work takes the plank waiting at the sawmill to the nearest warehouse
	// that takes planks (not the nearer one that blacklisted them), carrying it visibly; the
	// delivered transport is gone. A plank sold before its carrier comes leaves him nothing to pick
	// up: the pickup fails and its transport is dropped.
	[Fact]
	public void ALaborerCarriesThePlankFromTheSawmillToAWarehouseThatTakesIt()
	{
		Start("5");
		Hall hall = Settle();
		Building sawmill = Spawn<Building>(SawmillType, hall, new Vector3(12f, 0f, 0f));
		Warehouse near = Spawn<Warehouse>(WarehouseType, hall, new Vector3(24f, 0f, 0f));
		Warehouse far = Spawn<Warehouse>(WarehouseType, hall, new Vector3(-12f, 0f, 0f));
		near.AddToBlackList(EntityType.WoodenPlank);
		sawmill.AddResource(null, EntityType.WoodenPlank, 2f, SlotType.ForStorage);
		GameTransports.AddTransports("plank", hall.EntityId, sawmill.EntityId, 0, EntityType.WoodenPlank, 1);
		Human carrier = GameCreatures.Humans[1];

		Assert.Equal(TaskStatus.Success, Run(carrier, sawmill,
			new LaborerFindTransport { humanObject = Variable<SharedObject>("human") },
			new HumanHasTransport { humanObject = Variable<SharedObject>("human"), transportObject = Variable<SharedSystemObject>("transport") },
			new HumanTakeResourceFromBuildingByTransport { humanObject = Variable<SharedObject>("human"), buildingObject = Variable<SharedObject>("building"), transportObject = Variable<SharedSystemObject>("transport") }));
		Assert.Equal(far.EntityId, carrier.currentTransport.ToEntityId);
		Assert.Equal(EntityType.WoodenPlank, carrier.carryResource.ResourceType.entityType);
		Assert.True(carrier.resourceItems[EntityType.WoodenPlank].activeSelf);
		Assert.Equal(new[] { "WoodenPlank 1 at 1" }, Slots(sawmill));

		Assert.Equal(TaskStatus.Success, Run(carrier, far,
			new HumanHasTransport { humanObject = Variable<SharedObject>("human"), transportObject = Variable<SharedSystemObject>("transport") },
			new HumanAddResourceToBuildingTask { humanObject = Variable<SharedObject>("human"), buildingObject = Variable<SharedObject>("building"), transportObject = Variable<SharedSystemObject>("transport") }));
		Assert.Equal(new[] { "WoodenPlank 1 at 0" }, Slots(far));
		Assert.Empty(GameTransports.TransportList);
		Assert.False(carrier.HasCarryResource);
		Assert.False(carrier.resourceItems[EntityType.WoodenPlank].activeSelf);

		GameTransports.AddTransports("plank", hall.EntityId, sawmill.EntityId, 0, EntityType.WoodenPlank, 1);
		Assert.Equal(TaskStatus.Success, Run(carrier, sawmill, new LaborerFindTransport { humanObject = Variable<SharedObject>("human") }));
		sawmill.TakeResource(EntityType.WoodenPlank, 1f, SlotType.ForStorage);
		Assert.Equal(TaskStatus.Failure, Run(carrier, sawmill,
			new HumanHasTransport { humanObject = Variable<SharedObject>("human"), transportObject = Variable<SharedSystemObject>("transport") },
			new HumanTakeResourceFromBuildingByTransport { humanObject = Variable<SharedObject>("human"), buildingObject = Variable<SharedObject>("building"), transportObject = Variable<SharedSystemObject>("transport") }));
		Assert.Empty(GameTransports.TransportList);
		Assert.False(carrier.HasTransport);
		Assert.False(carrier.HasCarryResource);
		TestGame.End();
	}

	// Logs dropped by a settler lie in a pile with a pickup for each; the sawmill's tree orders the
	// logs it keeps; laborers take the pickups merged into those orders, the pile shrinking under
	// each, the last one taking it away, and bring the logs into the sawmill.
	[Fact]
	public void DroppedLogsLieInAPileUntilLaborersBringThemToTheSawmill()
	{
		Start("5");
		Hall hall = Settle();
		Building sawmill = Spawn<Building>(SawmillType, hall, new Vector3(12f, 0f, 0f));
		Human settler = GameCreatures.Humans[0];
		Assert.Equal(TaskStatus.Success, Run(settler, null,
			new HumanSetCarrying { humanObject = Variable<SharedObject>("human"), setResource = new GameResource(Log) { Amount = 2f } },
			new HumanDropCarry { humanObject = Variable<SharedObject>("human") }));
		GroundResource pile = GroundResources.ResourcesList.Single();
		ResourceStackBaker stack = pile.stackBaker;
		Assert.Equal(hall.EntityId, pile.townId);
		Assert.Equal(2, Pieces(stack));
		Assert.Equal(2, GameTransports.GetUnOccupiedTransportsByGroundId(pile.groundId));
		Assert.False(settler.HasCarryResource);

		Assert.Equal(TaskStatus.Success, Run(null, sawmill, new CreateTransportsForCGoods { buildingObject = Variable<SharedObject>("building") }));
		Assert.Equal(4, Transports(EntityType.Log, 0, sawmill.EntityId));
		for (int i = 1; i <= 2; i++)
		{
			Human carrier = GameCreatures.Humans[i];
			Assert.Equal(TaskStatus.Success, Run(carrier, null,
				new LaborerFindTransport { humanObject = Variable<SharedObject>("human"), mode = SlotType.ForStorage | SlotType.ForConsumption },
				new HumanHasTransport { humanObject = Variable<SharedObject>("human"), transportObject = Variable<SharedSystemObject>("transport") },
				new HumanTakeResourceFromGround { humanObject = Variable<SharedObject>("human"), transportObject = Variable<SharedSystemObject>("transport") }));
			Assert.Equal(sawmill.EntityId, carrier.currentTransport.ToEntityId);
			Assert.True(carrier.resourceItems[EntityType.Log].activeSelf);
			Assert.Equal(2 - i, GroundResources.GetAmountByTown(EntityType.Log, hall.EntityId));
		}
		Assert.Empty(GroundResources.ResourcesList);
		Assert.False(stack.gameObject.activeSelf);
		Assert.Equal(2, Transports(EntityType.Log, 0, sawmill.EntityId));

		for (int i = 1; i <= 2; i++)
		{
			Assert.Equal(TaskStatus.Success, Run(GameCreatures.Humans[i], sawmill,
				new HumanHasTransport { humanObject = Variable<SharedObject>("human"), transportObject = Variable<SharedSystemObject>("transport") },
				new HumanAddResourceToBuildingTask { humanObject = Variable<SharedObject>("human"), buildingObject = Variable<SharedObject>("building"), transportObject = Variable<SharedSystemObject>("transport") }));
		}
		Assert.Equal(new[] { "Log 2 at 0" }, Slots(sawmill));
		Assert.Equal(2, GameTransports.TransportList.Count);
		TestGame.End();
	}

	// The sawmill's tree orders logs up to the four it keeps, less those on their way, once its stock
	// has fallen to the tree's threshold.
	[Fact]
	public void TheSawmillOrdersLogsUpToWhatItKeepsOnceItsStockFallsToTheThreshold()
	{
		Start("5");
		Hall hall = Settle();
		Building sawmill = Spawn<Building>(SawmillType, hall, new Vector3(12f, 0f, 0f));
		sawmill.AddResource(null, EntityType.Log, 3f, SlotType.ForConsumption);
		System.Func<float, int> order = threshold =>
		{
			Run(null, sawmill, new CreateTransportsForCGoods { buildingObject = Variable<SharedObject>("building"), amountBelow = threshold });
			return Transports(EntityType.Log, 0, sawmill.EntityId);
		};
		Assert.Equal(0, order(0.5f));
		Assert.Equal(1, order(1f));
		Assert.Equal(1, order(1f));
		sawmill.TakeResource(EntityType.Log, 2f, SlotType.ForConsumption);
		Assert.Equal(3, order(0.5f));
		Assert.All(GameTransports.TransportList, t => Assert.Equal(SlotType.ForConsumption, t.transportType));
		TestGame.End();
	}

	// The sawmill produces only in service, not burning, above half its hit points, and while the
	// town holds less of its product than the town's cap for it.
	[Fact]
	public void TheSawmillProducesOnlyInServiceUnburntUndamagedAndBelowTheTownsCap()
	{
		Start("5");
		Hall hall = Settle();
		Building sawmill = Spawn<Building>(SawmillType, hall, new Vector3(12f, 0f, 0f));
		Assert.True(sawmill.CanProduce);
		sawmill.IsOutOfService = true;
		Assert.False(sawmill.CanProduce);
		sawmill.IsOutOfService = false;
		sawmill.FireLevel = 0.5f;
		Assert.False(sawmill.CanProduce);
		sawmill.FireLevel = 0f;
		sawmill.HitPoints = SawmillType.hitPoints / 2;
		Assert.False(sawmill.CanProduce);
		sawmill.HitPoints = SawmillType.hitPoints;
		sawmill.AddResource(null, EntityType.WoodenPlank, 2f, SlotType.ForStorage);
		hall.RefreshResourceAmountInCity();
		hall.SetMaxProductionAmount(EntityType.WoodenPlank, 2);
		Assert.False(sawmill.CanProduce);
		hall.SetMaxProductionAmount(EntityType.WoodenPlank, 3);
		Assert.True(sawmill.CanProduce);
		TestGame.End();
	}

	// A transport wagon bought at the trading post (its price paid) runs a route between two
	// towns' trading posts: at the first it loads what it can hold of the planks the route takes
	// there from the town's warehouse, showing them on its load, at the second it unloads them into
	// that town's warehouse, each time going on to the next post; a post torn down leaves the route
	// too short, and the wagon stops. The route is made as the routes window makes it (by hand; the
	// screens test makes one through the window); the towns' stock as their overview counts it.
	[Fact]
	public void ATransportWagonCarriesPlanksBetweenTheTradingPostsOfItsRoute()
	{
		Start("5");
		Hall a = Settle();
		Hall b = TestGame.Hall(a.CachedTransform.position + new Vector3(-150f, 0f, 0f));
		Warehouse fromWarehouse = Spawn<Warehouse>(WarehouseType, a, new Vector3(-12f, 0f, 0f));
		Warehouse toWarehouse = Spawn<Warehouse>(WarehouseType, b, new Vector3(-12f, 0f, 0f));
		Tradingpost from = Spawn<Tradingpost>(TradingpostType, a, new Vector3(0f, 0f, 12f));
		Tradingpost to = Spawn<Tradingpost>(TradingpostType, b, new Vector3(0f, 0f, 12f));
		fromWarehouse.AddResource(null, EntityType.WoodenPlank, 30f);
		int money = GameManager.Money;
		from.BuyTransportWagon();
		TransportWagon wagon = (TransportWagon)WorldEventHandler.Instance.Units.Get().Last();
		Assert.Equal(GameManager.Instance.transportWagonCosts, money - GameManager.Money);
		Assert.Equal(from.hookupPoint.position, wagon.CachedTransform.position);

		TransportRoute route = new TransportRoute();
		TransportRoutes.Instance.routes.Add(route);
		route.AddPost(from).transportResources.Add(new GameTransportResource(EntityType.WoodenPlank) { Amount = 30f });
		route.AddPost(to).transportResources.Add(new GameTransportResource(EntityType.WoodenPlank) { Amount = 30f, UnloadResource = true });
		route.AddWagon(wagon);
		wagon.StartRoute();
		Assert.Same(route, wagon.Route);
		a.RefreshResourceAmountInCity();
		Assert.Equal(TaskStatus.Success, Run(null, wagon, new TransporterDoTransport { transporterObject = Variable<SharedObject>("building") }, new TransporterSetNextPost { transporterObject = Variable<SharedObject>("building") }));
		Assert.Equal(new[] { "WoodenPlank 10 at 0", "WoodenPlank 10 at 1" }, wagon.storage.Select(s => s.ResourceType + " " + s.Amount + " at " + s.PositionIndex));
		Assert.Equal(10, Pieces(wagon.storage[1].stackBaker));
		Assert.Equal(new[] { "WoodenPlank 10 at 0" }, Slots(fromWarehouse));
		Assert.Same(to, wagon.currentRoutePost.tradingPost);

		b.RefreshResourceAmountInCity();
		Assert.Equal(TaskStatus.Success, Run(null, wagon, new TransporterDoTransport { transporterObject = Variable<SharedObject>("building") }, new TransporterSetNextPost { transporterObject = Variable<SharedObject>("building") }));
		Assert.Empty(wagon.storage);
		Assert.Equal(new[] { "WoodenPlank 10 at 0", "WoodenPlank 10 at 1" }, Slots(toWarehouse));
		Assert.Same(from, wagon.currentRoutePost.tradingPost);

		// What tearing the post down does to the routes first (the rest of the teardown is the
		// building's own).
		TransportRoutes.RemoveTradingPostFromRoutes(to);
		Assert.Single(route.posts);
		Assert.False(wagon.routeStarted);
		Assert.Null(wagon.currentRoutePost);
		TestGame.End();
	}
}
