using System.Collections.Generic;
using System.Linq;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using Xunit;

public class BuildingTests
{
	// The player picks the sawmill in the build menu, moves its ghost into the town and clicks: the
	// town's new building site is paid for, registered and orders its planks; delivered, the planks
	// are built in tick by tick until the sawmill stands.
	[Fact]
	public void ABuildingPlacedFromTheMenuIsPaidForRegisteredAndBuiltFromItsPlanks()
	{
		Hall hall = BuildingScene.Start("1234");
		Vector3 spot = hall.CachedTransform.position + new Vector3(14f, 0f, 0f);
		// Its slot is open (nothing required is missing) and, after the second's check, glows as new.
		TestGame.Frames(30);
		BuildBuildingItem slot = GUIManager.GetBuildingItemSlot(BuildingScene.Sawmill);
		Assert.False(slot.slotItem.curtain.activeSelf);
		Assert.True(slot.IsGlowing);
		BuildingScene.ChooseInMenu(BuildingScene.Sawmill);
		BuildingScene.PointAt(spot);
		Assert.InRange(Vector3.Distance(spot, PlaceHelper.ghostBuilding.CachedTransform.position), 0f, 0.1f);
		int money = GameManager.Money;
		TestGame.Click();

		Sawmill site = Assert.Single(GameBuildings.Buildings.OfType<Sawmill>());
		Assert.Equal(money - 250, GameManager.Money);
		Assert.Equal(hall.EntityId, site.linkedMainBuildingEntityId);
		Assert.Contains(site, hall.townBuildings);
		Assert.Same(site, GameBuildings.ById(site.EntityId));
		Assert.True(site.Unfinished);
		List<GameTransport> orders = GameTransports.TransportList.Where(t => t.ToEntityId == site.EntityId).ToList();
		Assert.Equal(2, orders.Sum(t => t.Amount));
		Assert.All(orders, t => Assert.Equal(SlotType.ForBuildUp, t.transportType));

		// A builder's tick (BuildingBuildTick calls Build) needs planks on the site first.
		Assert.False(site.Build());
		BuildingScene.Deliver(site);
		List<int> progress = new List<int>();
		while (site.Unfinished && progress.Count < 10)
		{
			Assert.True(site.Build());
			progress.Add(site.BuildProgress);
		}
		Assert.Equal(new[] { 25, 50, 75, 100 }, progress);
		Assert.Empty(site.storage);
		Assert.True(GameBuildings.BuildingAlreadyBuilt(BuildingScene.Sawmill));
		TestGame.End();
	}

	// The ghost may only be placed with all four corners inside the town's border, and only while
	// paying for it leaves at least the game-over money.
	[Fact]
	public void TheGhostRefusesSpotsOutsideTheBorderAndPricesBelowTheGameOverMoney()
	{
		Hall hall = BuildingScene.Start("1234");
		Vector3 center = hall.CachedTransform.position;
		// The border's east edge on the hall's row; the ghost's area is 8 wide.
		float east = hall.BorderPoints.Where(p => Mathf.Abs(p.y - center.z) < 3f).Max(p => p.x);
		BuildingScene.ChooseInMenu(BuildingScene.Sawmill);
		GhostBuilding ghost = PlaceHelper.ghostBuilding;
		foreach (float x in new[] { east + 20f, east - 2f })
		{
			BuildingScene.PointAt(new Vector3(x, 10f, center.z));
			Assert.False(ghost.IsBuildable);
			TestGame.Click();
		}
		BuildingScene.PointAt(new Vector3(east - 6f, 10f, center.z));
		Assert.True(ghost.IsBuildable);
		GameManager.Money = GameManager.Instance.gameOverMoney + 249;
		Assert.False(ghost.IsBuildable);
		TestGame.Click();
		Assert.Empty(GameBuildings.Buildings.OfType<Sawmill>());
		Assert.Equal(GameManager.Instance.gameOverMoney + 249, GameManager.Money);
		GameManager.Money = GameManager.Instance.gameOverMoney + 250;
		Assert.True(ghost.IsBuildable);
		TestGame.End();
	}

	// The delete tool removes the deletable building under the pointer on a click, and a
	// demolished building sinks and is removed once its collapse is over; either way its orders go
	// with it, and no money comes back.
	[Fact]
	public void DeletedAndDemolishedBuildingsLeaveTheTownWithTheirOrdersAndNoRefund()
	{
		Hall hall = BuildingScene.Start("1234");
		Vector3 first = hall.CachedTransform.position + new Vector3(14f, 0f, 0f);
		Vector3 second = hall.CachedTransform.position + new Vector3(-14f, 0f, 0f);
		Building deleted = BuildingScene.Place(BuildingScene.Sawmill, first);
		Building demolished = BuildingScene.Place(BuildingScene.Sawmill, second);
		// Read now: a despawned entity's id is given anew when asked.
		int[] ids = { deleted.EntityId, demolished.EntityId };
		Assert.All(ids, id => Assert.Contains(GameTransports.TransportList, t => t.ToEntityId == id));
		int money = GameManager.Money;

		// The delete tool, from its button (the build buttons' GUI pass, as the engine runs it).
		GUI.click = "Delete Building";
		GUIManager.Instance.gameObject.AddComponent<BuildObjectGUI>().SendMessage("OnGUI");
		Assert.True(WorldEventHandler.Instance.ChooseDeleteBuilding.Active);
		// A building that may not be deleted stays on a click.
		demolished.canDelete = false;
		BuildingScene.PointAt(second);
		TestGame.Click();
		TestGame.Frames(70);
		Assert.False(demolished.IsDespawned);
		demolished.canDelete = true;
		BuildingScene.PointAt(first);
		TestGame.Click();
		BuildingScene.RightClick();
		// The building profile's destroy button (BuildingProfileUI.DestroyBuilding).
		demolished.DestroyBuilding(false);
		Assert.True(demolished.IsDestroyed);
		Assert.Contains(demolished, GameBuildings.Buildings);
		TestGame.Frames(70);

		Assert.True(deleted.IsDespawned && demolished.IsDespawned);
		Assert.DoesNotContain(deleted, hall.townBuildings);
		Assert.DoesNotContain(demolished, hall.townBuildings);
		foreach (int id in ids)
		{
			Assert.Null(GameBuildings.ById(id));
			Assert.DoesNotContain(GameTransports.TransportList, t => t.ToEntityId == id);
			Assert.DoesNotContain(ClusterManager2.Instance.GetCellContaining(first).cellObjects.Concat(ClusterManager2.Instance.GetCellContaining(second).cellObjects), c => c.GameEntityId == id);
		}
		Assert.Equal(money, GameManager.Money);
		TestGame.End();
	}

	// A finished building set on fire burns harder every second and loses hit points the faster
	// the higher the fire; above 0.7 it may set its neighbour alight; it burns down and is removed.
	[Fact]
	public void AFireGrowsSpreadsToTheNeighbourAndBurnsTheBuildingDown()
	{
		Hall hall = BuildingScene.Start("1234");
		Building burning = TestGame.Spawn<Building>(BuildingScene.Sawmill, hall, new Vector3(14f, 0f, 0f));
		Building neighbour = TestGame.Spawn<Building>(BuildingScene.Sawmill, hall, new Vector3(14f, 0f, 7f));
		burning.SetOnFire();
		Assert.Equal(0.01f, burning.FireLevel);
		BuildingScene.Fast();
		int seconds = 0;
		float caughtAt = 0f;
		while (!burning.IsDestroyed && seconds < 300)
		{
			Engine.RunFrame();
			seconds++;
			if (caughtAt == 0f && neighbour.IsOnFire)
			{
				caughtAt = burning.FireLevel;
			}
			if (seconds == 30)
			{
				// A tick a second: each one raised the fire by 0.01 and, below level 0.5, took one point.
				int ticks = Mathf.RoundToInt((burning.FireLevel - 0.01f) * 100f);
				Assert.InRange(ticks, 29, 31);
				Assert.Equal(300 - ticks, burning.HitPoints);
			}
		}
		// 48 ticks below level 0.5 take a point each, 50 up to 0.99 two, then three: 300 points
		// last 149 ticks.
		Assert.InRange(seconds, 148, 151);
		Assert.InRange(caughtAt, 0.705f, 1f);
		Assert.Equal(0, burning.HitPoints);
		Assert.False(burning.IsOnFire);
		TestGame.Frames(3);
		Assert.True(burning.IsDespawned);
		Assert.DoesNotContain(burning, GameBuildings.Buildings);
		TestGame.End();
	}

	// Water thrown on the fire (a fire fighter's FireWaterFromHuman) lowers it by 0.15; at nothing
	// the fire stops on the next tick and the damage stays. A building site does not catch fire.
	[Fact]
	public void WaterPutsTheFireOutAndABuildingSiteDoesNotCatchFire()
	{
		Hall hall = BuildingScene.Start("1234");
		Building building = TestGame.Spawn<Building>(BuildingScene.Sawmill, hall, new Vector3(14f, 0f, 0f));
		Building site = BuildingScene.Place(BuildingScene.Sawmill, hall.CachedTransform.position + new Vector3(-14f, 0f, 0f));
		site.SetOnFire();
		Assert.False(site.IsOnFire);

		building.SetOnFire();
		BuildingScene.Fast();
		TestGame.Frames(20);
		float level = building.FireLevel;
		building.FireWaterFromHuman(null);
		Assert.Equal(level - 0.15f, building.FireLevel, 4);
		building.FireWaterFromHuman(null);
		Assert.False(building.IsOnFire);
		TestGame.Frames(2);
		Assert.Equal(0f, building.FireLevel);
		Assert.False(building.wasOnFire);
		int hitPoints = building.HitPoints;
		Assert.True(hitPoints < BuildingScene.Sawmill.hitPoints);
		TestGame.Frames(5);
		Assert.Equal(hitPoints, building.HitPoints);
		TestGame.End();
	}

	// A built fire station sends its wagon out from the units' pool to its place; with a building
	// of the town on fire, the wagon's tasks (FireWagonFindFire, FireWagonSprayWater; the designer's
	// tree is not there) find the fire and spray water from the hose.
	[Fact]
	public void AFireStationsWagonFindsTheTownsFireAndSprays()
	{
		Hall hall = BuildingScene.Start("1234");
		FireStation station = BuildingScene.WithCart<FireStation>(hall, EntityType.FireStation, new Vector3(0f, 0f, 14f), (b, place) => b.cartStandardPosition = place);
		FireWagon wagon = station.cart;
		Assert.Equal(station.cartStandardPosition.position, wagon.axisTransform.position);
		Assert.Contains(wagon, WorldEventHandler.Instance.Units.Get());
		Assert.Equal(hall.EntityId, wagon.cityEntityId);
		Building burning = TestGame.Spawn<Building>(BuildingScene.Sawmill, hall, new Vector3(14f, 0f, 0f));
		burning.SetOnFire();
		BuildingScene.Fast();
		TestGame.Frames(10);
		SharedObject self = new SharedObject { Value = wagon };
		Assert.Equal(TaskStatus.Success, TestGame.Run(TestGame.Parent<Sequence>(new FireWagonFindFire { wagonObject = self, resultBuildingObject = new SharedObject() },
			new FireWagonSprayWater { wagonObject = self, show = new SharedBool { Value = true } })));
		Assert.True(wagon.hoseParticle.isPlaying);
		TestGame.End();
	}

	// A built undertaker's yard puts its cart (the objects' pool) at its place; a settler hitched
	// to it (HumanConnectToCart) stands at its coupling and takes its axis along, for a second.
	[Fact]
	public void AnUndertakersYardHasItsCartThatASettlerPulls()
	{
		Hall hall = BuildingScene.Start("1234");
		Undertaker yard = BuildingScene.WithCart<Undertaker>(hall, EntityType.UndertakerBuilding, new Vector3(0f, 0f, 14f), (b, place) => b.cartStandardPosition = place);
		Cart cart = yard.cart;
		Assert.Equal(yard.cartStandardPosition.position, cart.CachedTransform.position);
		Assert.Contains(yard.connectedEntities, c => c.entity == cart);
		Human settler = WorldEventHandler.Instance.Humans.Get()[0];
		TestGame.Run(new HumanConnectToCart { humanObject = new SharedObject { Value = settler }, cartObject = new SharedObject { Value = cart } });
		Assert.Equal(cart.connectSpot.position, settler.CachedTransform.position);
		Assert.Same(settler.CachedTransform, cart.axisTransform.parent);
		TestGame.Frames(30);
		TestGame.End();
	}
}
