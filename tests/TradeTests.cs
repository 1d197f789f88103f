using System;
using System.Collections.Generic;
using System.Linq;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using PathologicalGames;
using UnityEngine;
using Xunit;
using ZenFulcrum.Track;

public class TradeTests : IDisposable
{
	// Each test's game ends with the quit button, passed or failed; none may have logged an error.
	public void Dispose()
	{
		TestGame.End();
	}

	// The hall's trade: the player sells wood in one trade slot and buys tools in another (the
	// slot's sell and buy buttons, the sale picker); the hall's tree sends a trader, whose tree
	// trades at the hall: the wood leaves the city and is paid, the tools come into their place
	// and are paid for, and the traded goods' price offsets move, until a new game. With tools in two
	// more places, those bought take the last of the hall's four: the goods stay (the hall's are
	// no build-up leftovers).
	[Fact]
	public void ATraderSellsAndBuysWhatTheHallsTradeSlotsAsk()
	{
		TradeScene.Start("1234");
		Hall hall = TradeScene.FoundHall();
		hall.AddResource(null, EntityType.WoodenPlank, 30f, SlotType.ForStorage, 0);
		hall.AddResource(null, EntityType.Hammer, 5f, SlotType.ForStorage, 1);
		hall.AddResource(null, EntityType.Hammer, 5f, SlotType.ForStorage, 3);
		HallUI panel = HallUI.Instance;
		panel.SetHall(hall);
		Assert.Equal("5", Pick(panel.slotItems[1], false, TradeScene.Wood));
		Assert.Equal("40", Pick(panel.slotItems[2], true, TradeScene.Tools));
		// 25 tools, on the slot's slider, where a slot holds 20.
		TradeScene.Tools.StackAmount = 20;
		panel.slotItems[2].AmountSlider.value = 25f / SaleSlotItem.MaxAmount;
		Assert.Equal("+25", panel.slotItems[2].amountLabel.text);
		Assert.Equal(2, hall.sendResources.Count);
		int money = GameManager.Money;
		TestGame.Frames(30);
		TraderWagon trader = TradeScene.Trader(hall);
		Assert.Same(hall, trader.toHall);
		TestGame.Frames(2);

		// 10 wood sold at 5, 25 tools bought at 40, their place filled with 20; both trades done and
		// their slots emptied; the other places keep their goods. The trader has left, back in its pool.
		Assert.Equal(money + 10 * 5 - 25 * 40, GameManager.Money);
		Assert.DoesNotContain(trader, WorldEventHandler.Instance.Units.Get());
		Assert.False(PathologicalGames.PoolManager.Pools["Units"].IsSpawned(trader.transform.parent));
		Assert.Equal(20f, TradeScene.Stock(hall, TradeScene.Wood));
		Assert.Equal(20f, hall.GetStorageSlotByIndex(2).Amount);
		Assert.Equal(TradeScene.Tools, hall.GetStorageSlotByIndex(2).ResourceType);
		Assert.Equal(5f, hall.GetStorageSlotByIndex(1).Amount);
		Assert.Equal(5f, hall.GetStorageSlotByIndex(3).Amount);
		Assert.Empty(hall.sendResources);
		Assert.All(panel.slotItems, s => Assert.Null(s.sendResource));
		Assert.Equal(25 * 0.2f, GameManager.Instance.tradePrice[EntityType.Hammer], 3);
		Assert.Equal(0f, GameManager.Instance.tradePrice[EntityType.WoodenPlank]);
		// The game given up (the game-over paper's button): the next game's prices start at 0.
		GameManager.Instance.AcceptGameOver();
		Assert.Equal(0f, GameManager.Instance.tradePrice[EntityType.Hammer]);
	}

	// A trader's finished trade empties its own hall's slot only: the panel showing another city
	// keeps that city's trade in the same slot.
	[Fact]
	public void AFinishedTradeLeavesTheSameSlotOfAnotherCityOnThePanel()
	{
		TradeScene.Start("1234");
		Hall first = TradeScene.FoundHall();
		Vector3 at = first.transform.position;
		Hall second = TradeScene.FoundHall(new Vector3(at.x < 256f ? at.x + 150f : at.x - 150f, at.y, at.z));
		HallUI panel = HallUI.Instance;
		panel.SetHall(first);
		Pick(panel.slotItems[1], true, TradeScene.Wood);
		panel.SetHall(second);
		Pick(panel.slotItems[1], true, TradeScene.Tools);
		TradeScene.Trader(first);
		TestGame.Frames(2);

		Assert.Equal(10f, TradeScene.Stock(first, TradeScene.Wood));
		Assert.Empty(first.sendResources);
		Assert.Equal(TradeScene.Tools, Assert.Single(second.sendResources).ResourceType);
		Assert.Same(second.sendResources[0], panel.slotItems[1].sendResource);
	}

	// The hall panel's trade slots: a good that one slot sells can't be bought in another; dragged
	// up, a slot takes what the others give until all trade 200 together (one at 1 gives no more, so
	// the dragged one gives that share back); the hall's tree sends out the goods of a place without
	// a trade; a right click ends a trade, and the goods in its place are carried out.
	[Fact]
	public void TradeSlotsTradeAGoodOneWayStayAt200TogetherAndEndOnARightClick()
	{
		TradeScene.Start("1234");
		Hall hall = TradeScene.FoundHall();
		hall.AddResource(null, EntityType.WoodenPlank, 3f, SlotType.ForStorage, 0);
		hall.AddResource(null, EntityType.Hammer, 2f, SlotType.ForStorage, 3);
		HallUI panel = HallUI.Instance;
		panel.SetHall(hall);
		SaleSlotItem[] slots = panel.slotItems.ToArray();
		Pick(slots[0], false, TradeScene.Wood);
		Pick(slots[1], true, TradeScene.Wood);
		Assert.Null(slots[1].sendResource);
		Pick(slots[1], true, TradeScene.Tools);
		Pick(slots[2], false, TradeScene.Wood);
		slots[2].AmountSlider.value = 0f;
		slots[1].AmountSlider.value = 1f;
		Assert.Equal(new float[] { 4, 195, 1 }, slots.Take(3).Select(s => s.sendResource.SendAmount));
		Assert.Equal("+195", slots[1].amountLabel.text);
		// The hall's tree sends out what lies in a place without a trade, and nothing else.
		TradeScene.HallTask(hall, new HallCheckTrades { buildingObject = TestGame.Variable<SharedObject>("buildingObject") });
		Assert.Equal(2, GameTransports.TransportList.Count(t => t.FromId == hall.EntityId && t.fromSlotIdx == 3));
		Assert.Equal(0, GameTransports.TransportList.Count(t => t.FromId == hall.EntityId && t.fromSlotIdx == 0));

		UICamera.currentTouchID = -2;
		slots[0].SendMessage("OnClick");
		UICamera.currentTouchID = -100;
		Assert.Null(slots[0].sendResource);
		Assert.Equal(2, hall.sendResources.Count);
		Assert.Equal(3, GameTransports.TransportList.Count(t => t.FromId == hall.EntityId && t.fromSlotIdx == 0 && t.ResourceEntityType == EntityType.WoodenPlank));
	}

	// The trader buys only while the money stays above the game-over line, and leaves the rest of
	// the order for the next time; the price offset that buying raised eases back by the good's
	// adjustment once a minute of game time, down to 0.
	[Fact]
	public void TheTraderBuysAboveTheGameOverLineAndPricesEaseBackEveryMinute()
	{
		TradeScene.Start("1234");
		Hall hall = TradeScene.FoundHall();
		HallUI.Instance.SetHall(hall);
		Pick(HallUI.Instance.slotItems[0], true, TradeScene.Tools);
		GameManager.Money = GameManager.Instance.gameOverMoney + 100;
		TradeScene.Trader(hall);
		TestGame.Frames(2);

		// 1100 buys two tools at 40: a third would leave 980.
		Assert.Equal(GameManager.Instance.gameOverMoney + 20, GameManager.Money);
		Assert.Equal(2f, hall.GetStorageSlotByIndex(0).Amount);
		Assert.Equal(8f, Assert.Single(hall.sendResources).SendAmount);
		Assert.Equal(0.4f, GameManager.Instance.tradePrice[EntityType.Hammer], 3);

		// Away from the game-over line while the clock runs, at the fastest speed.
		GameManager.Money = GameManager.Instance.startMoney;
		TopOverview.Instance.SpeedFaster();
		List<float> changes = new List<float>();
		for (float price = 0.4f; changes.Count < 2 && GameManager.InGameTimeGone < 200f; TestGame.Frames(1))
		{
			if (GameManager.Instance.tradePrice[EntityType.Hammer] != price)
			{
				price = GameManager.Instance.tradePrice[EntityType.Hammer];
				changes.Add(GameManager.InGameTimeGone);
				Assert.Equal(changes.Count == 1 ? 0.2f : 0f, price, 3);
			}
		}
		Assert.Equal(60f, changes[1] - changes[0], 0);
	}

	// A contract for the city, as a save brings it (nothing in the game makes one), offered in the
	// contracts window that the city's train station opens: accepted, it becomes an order; each
	// delivery takes the goods from the city's storage and counts them, at most what is still owed;
	// the payment comes once, when all is delivered, and the contract is gone.
	[Fact]
	public void AnAcceptedContractIsDeliveredFromTheCityAndPaidWhenDone()
	{
		TradeScene.Start("1234");
		Hall hall = TradeScene.FoundHall();
		hall.AddResource(null, EntityType.WoodenPlank, 30f, SlotType.ForStorage, 0);
		TestGame.Frames(30);
		Contract contract = TradeScene.Contract(hall, ContractType.Item, 15, 0);
		ContractsUI.CityId = hall.EntityId;
		GUIWindows.Instance.ToggleContracts();
		ContractSlot offer = Assert.Single(ContractsUI.Instance.contractSlots);
		Assert.Equal("$2000", offer.paymentLabel.text);
		offer.AcceptContract();
		Assert.True(contract.accepted);
		Assert.Empty(ContractsUI.Instance.contractSlots);
		OrderSlot order = Assert.Single(ContractsUI.Instance.orderSlots);
		int money = GameManager.Money;

		order.Deliver10();
		Assert.Equal(10, contract.amountDelivered);
		Assert.Equal("10", order.goodAmountDeliveredLabel.text);
		Assert.Equal(money, GameManager.Money);
		TestGame.Frames(30);
		order.Deliver100();
		Assert.Equal(15, contract.amountDelivered);
		Assert.Equal(15f, TradeScene.Stock(hall, TradeScene.Wood));
		Assert.Equal(money + 2000, GameManager.Money);
		Assert.Empty(GameContracts.Instance.contractList);
		Assert.Empty(ContractsUI.Instance.orderSlots);
	}

	// An order counts only what the city hands over: the wood there is, no horses without a stable;
	// an order past its time takes nothing; the payment waits for the whole amount.
	[Fact]
	public void AnOrderCountsWhatTheCityHasAndNothingOnceItsTimeIsUp()
	{
		TradeScene.Start("1234");
		Hall hall = TradeScene.FoundHall();
		hall.AddResource(null, EntityType.WoodenPlank, 4f, SlotType.ForStorage, 0);
		TestGame.Frames(30);
		int hour = GameWeather.Instance.HoursInGame;
		Contract wood = TradeScene.Contract(hall, ContractType.Item, 10, hour);
		Contract horses = TradeScene.Contract(hall, ContractType.Horse, 2, hour);
		Contract late = TradeScene.Contract(hall, ContractType.Item, 10, hour - 49);
		ContractsUI.CityId = hall.EntityId;
		GUIWindows.Instance.ToggleContracts();
		int money = GameManager.Money;
		foreach (OrderSlot order in ContractsUI.Instance.orderSlots.ToArray())
		{
			order.Deliver10();
		}

		Assert.Equal(new[] { 4, 0, 0 }, new[] { wood.amountDelivered, horses.amountDelivered, late.amountDelivered });
		Assert.Equal(0f, TradeScene.Stock(hall, TradeScene.Wood));
		Assert.Equal(money, GameManager.Money);
		Assert.Equal(3, ContractsUI.Instance.orderSlots.Count);
	}

	// The track that a new game lays, piece after piece from one map edge to another: each piece
	// starts where the last ends and is linked to it both ways, all within the map; on land, but for
	// the bridge from the water's edge over the river to land again (seed 5's track crosses it once).
	[Fact]
	public void TheNewGamesTrackRunsFromEdgeToEdgeAndBridgesTheRiver()
	{
		TradeScene.Start("5");
		List<Track> pieces = TradeScene.Track();
		TrainTrackGenerator generator = UnityEngine.Object.FindObjectOfType<TrainTrackGenerator>();
		Assert.Equal(pieces.Skip(1), TrainTrackGenerator.trackList);
		Vector3 start = pieces[0].TrackAbsoluteStart.position;
		Vector3 end = pieces[pieces.Count - 1].TrackAbsoluteEnd.position;
		Assert.True(start.x == 0f || start.x == 512f, "start " + start);
		Assert.True(new[] { end.x, end.z }.Any(c => Mathf.Abs(c) < 0.01f || Mathf.Abs(c - 512f) < 0.01f), "end " + end);
		for (int i = 1; i < pieces.Count; i++)
		{
			Assert.Same(pieces[i - 1], pieces[i].PrevTrack);
			Assert.True(Vector3.Distance(pieces[i - 1].TrackAbsoluteEnd.position, pieces[i].TrackAbsoluteStart.position) < 0.01f, "piece " + i);
		}
		Assert.All(pieces, p => Assert.InRange(p.TrackAbsoluteEnd.position.x, -0.01f, 512.01f));
		Assert.All(pieces, p => Assert.InRange(p.TrackAbsoluteEnd.position.z, -0.01f, 512.01f));
		Track bridge = Assert.Single(pieces, p => p.railMesh == generator.bridgeRailMesh);
		Assert.True(Terrain.activeTerrain.SampleHeight(bridge.TrackAbsoluteStart.position) < 9.9f);
		Assert.True(Terrain.activeTerrain.SampleHeight(bridge.TrackAbsoluteEnd.position) > 9.95f);
		foreach (Track piece in pieces.Where(p => p != bridge && p != bridge.PrevTrack))
		{
			float lowest = Enumerable.Range(0, 100).Min(f => Terrain.activeTerrain.SampleHeight((piece.transform * piece.Curve.GetPointAt(f / 100f)).position));
			Assert.True(lowest >= 9.9f, piece.name + " " + lowest);
		}
	}

	// A locomotive on the track (nothing in the game spawns one: test data) runs piece after piece,
	// halts at the station's far end for its halt time, the station knowing a train is in and not
	// yet unloaded, runs on, and at the track's end goes back to the trains' pool.
	[Fact]
	public void ALocomotiveHaltsAtTheStationAndLeavesAtTheTracksEnd()
	{
		TradeScene.Start("1234");
		Hall hall = TradeScene.FoundHall();
		List<Track> pieces = TradeScene.Track();
		TrainStation station = TradeScene.Station(hall, pieces[10], 0.3f, pieces[11], 0.6f);
		Locomotive locomotive = PoolManager.Pools["Trains"].Spawn("Locomotive").GetComponent<Locomotive>();
		locomotive.currentTrack = pieces[0];
		TopOverview.Instance.SpeedFaster();
		Frames(() => station.trainHalted);
		Assert.Same(pieces[11], locomotive.currentTrack);
		Assert.InRange(locomotive.distance, 0.6f, 0.8f);
		Assert.False(station.trainUnloaded);
		Vector3 halt = locomotive.transform.position;
		float haltedAt = GameManager.InGameTimeGone;

		Frames(() => GameManager.InGameTimeGone > haltedAt + 1f);
		Assert.Equal(halt, locomotive.transform.position);
		Frames(() => !station.trainHalted);
		Assert.Equal(2f, GameManager.InGameTimeGone - haltedAt, 0);
		Frames(() => !locomotive.gameObject.activeSelf);
		Assert.Same(pieces[pieces.Count - 1], locomotive.currentTrack);
		Assert.False(PoolManager.Pools["Trains"].IsSpawned(locomotive.transform));
	}

	// The scene's train and its tree of the game's train tasks (the designer's tree is not there),
	// sent to the city's station as the debug buttons send it (TrainController.MoveTo: no task of
	// the game's sends it): HideTrain hides the wagons, GetNextStationHaltId picks the first
	// station, RenderWagon shows the first cargo (3 wood) in the second wagon, 3 planks of its
	// stack (RenderWagon and HideWagon count cargo wagons from the second); MoveTrain waits while
	// the train drives there; PrepareStationHalt takes the cargo off for the unloading, and
	// HideWagon hides the wagon again.
	[Fact]
	public void TheTrainShowsItsCargoDrivesToTheStationAndHandsItOver()
	{
		TradeScene.Start("1234");
		Hall hall = TradeScene.FoundHall();
		List<Track> pieces = TradeScene.Track();
		TrainStation station = TradeScene.Station(hall, pieces[10], 0.3f, pieces[11], 0.6f);
		SharedObject train = TestGame.Variable<SharedObject>("train");
		SharedInt wagon = TestGame.Variable<SharedInt>("wagonPosition");
		SharedInt next = TestGame.Variable<SharedInt>("nextStationId");
		TrainController controller = TradeScene.Train(station.transform.position + new Vector3(20f, 0f, -30f), TestGame.Parent<Sequence>(
			new SetupTrain { train = train },
			new HideTrain(),
			new GetNextStationHaltId { currentStationId = TestGame.Variable<SharedInt>("currentStationId"), nextStationId = next },
			new RenderWagon { train = train, wagonPosition = wagon },
			new MoveTrain(),
			new PrepareStationHalt { train = train, trainResourceContent = TestGame.Variable<SharedSystemObjectList>("cargo"), stationId = next, station = TestGame.Variable<SharedObject>("station") },
			new HideWagon { train = train, wagonPosition = wagon }),
			new SharedObject { Name = "train" }, new SharedInt { Name = "wagonPosition", Value = 1 }, new SharedInt { Name = "currentStationId" },
			new SharedInt { Name = "nextStationId" }, new SharedSystemObjectList { Name = "cargo" }, new SharedObject { Name = "station" });
		GameResource wood = new GameResource(TradeScene.Wood) { Amount = 3f };
		controller.Cargo.Add(wood);
		controller.MoveTo(station.transform.position);
		TestGame.Frames(2);
		WagonController second = controller.GetWagonByPosition(2);
		GameObject[] planks = second.wagonInfos[0].resourceInfos[0].StackItems;
		Assert.True(second.wagonInfos[0].gameobject.activeSelf);
		Assert.Equal(new[] { true, true, true, false }, planks.Select(p => p.activeSelf));
		Assert.False(controller.GetWagonByPosition(1).wagonInfos[0].gameobject.activeSelf);
		AdvancedBehaviorTree tree = controller.GetComponent<AdvancedBehaviorTree>();
		Assert.Equal(TaskStatus.Running, tree.ExecutionStatus);

		TopOverview.Instance.SpeedFaster();
		Frames(() => tree.ExecutionStatus != TaskStatus.Running);
		Assert.Equal(TaskStatus.Success, tree.ExecutionStatus);
		Assert.True(Vector3.Distance(station.transform.position, controller.transform.position) < 1f);
		Assert.Same(station, tree.GetVariable("station").GetValue());
		Assert.Equal(new object[] { wood }, (List<object>)tree.GetVariable("cargo").GetValue());
		Assert.Empty(controller.Cargo);
		Assert.False(second.wagonInfos[0].gameobject.activeSelf);
	}

	// Frames until the game comes to the condition (at most a minute of game time).
	static void Frames(Func<bool> until)
	{
		for (float end = GameManager.InGameTimeGone + 60f; !until(); TestGame.Frames(1))
		{
			Assert.True(GameManager.InGameTimeGone < end, "timed out");
		}
	}

	// The slot's sell or buy button opens the sale picker; the player clicks the good in it (left
	// clicks: NGUI's touch id -1 while it sends them). Returns the price that the picker showed.
	static string Pick(SaleSlotItem slot, bool buy, ResourceType good)
	{
		UICamera.currentTouchID = -1;
		if (buy)
		{
			slot.AddBuy();
		}
		else
		{
			slot.AddSell();
		}
		ResourcePicker item = GUIManager.Instance.resourceSalePickerGrid.GetComponentsInChildren<ResourcePicker>(true).Single(p => p.resourceType == good);
		item.SendMessage("OnClick");
		UICamera.currentTouchID = -100;
		return item.GetComponent<SalePickerItem>().saleAmount.text;
	}
}
