using System.Collections.Generic;
using System.Linq;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using GameUtils;
using UnityEngine;
using Xunit;

public class SettlerTests
{
	// The start's wagon founds the hall where the player puts its ghost: the hall named and its
	// territory drawn, the first settlers (spawnAtStart of each human type) dropped one behind the
	// other, hired and at home in the new town; the wagon is gone and the game goes on.
	[Fact]
	public void SettleButtonFoundsTheHallWithTheFirstSettlers()
	{
		SettlerScene.Start("1234");
		SettlerWagon wagon = (SettlerWagon)WorldEventHandler.Instance.Units.Get()[0];
		Vector3 site = wagon.CachedTransform.position;
		SettlerScene.SettleTree(wagon);
		TestGame.Frames(10);
		// Not told to settle: the wagon's tree does nothing.
		Assert.Empty(GameBuildings.halls);

		InputController.SelectedEntities.Add(wagon);
		UnitProfile.Instance.Settle();
		Engine.RunFrame();
		Assert.False(wagon.settleDown);
		Assert.IsType<GhostHall>(PlaceHelper.ghostBuilding);
		SettlerScene.Click();
		Assert.True(wagon.settleDown);
		Engine.RunFrame();

		Hall hall = Assert.Single(GameBuildings.halls);
		Assert.True(Vector2.Distance(site.ToVector2_XZ(), hall.CachedTransform.position.ToVector2_XZ()) < 0.1f);
		Assert.Equal("Dry Creek", hall.cityName);
		Assert.False(hall.Unfinished);
		Assert.True(hall.PointInTerritory(site + new Vector3(10f, 0f, 0f)));
		Assert.False(hall.PointInTerritory(site + new Vector3(100f, 0f, 0f)));
		List<Human> settlers = WorldEventHandler.Instance.Humans.Get();
		Assert.Equal(GameCreatures.gc.humanTypes[0].spawnAtStart, settlers.Count);
		for (int i = 0; i < settlers.Count; i++)
		{
			Assert.Equal(EntityType.Laborer, settlers[i].entityType);
			Assert.Equal(hall.EntityId, settlers[i].homeTownEntityId);
			Assert.True(settlers[i].hired);
			Assert.Equal(i, Vector3.Distance(settlers[0].CachedTransform.position, settlers[i].CachedTransform.position), 3);
		}
		Assert.Empty(WorldEventHandler.Instance.Units.Get());
		Assert.Empty(InputController.SelectedEntities);
		TestGame.Frames(30);
		// Not over: a town is left though no wagon is.
		Assert.Equal(1f, Time.timeScale);
		TestGame.End();
	}

	// A wagon bought at the hall settles only outside every territory: inside, nothing is built and
	// the wagon stays; outside, a second town is founded with the later settlers (spawnAfterStart).
	[Fact]
	public void ALaterWagonSettlesOnlyOutsideTheTerritories()
	{
		Hall first = SettlerScene.Found("1234");
		int settlers = WorldEventHandler.Instance.Humans.Get().Count;
		int money = GameManager.Money;
		first.BuySettlerWagon();
		SettlerWagon wagon = (SettlerWagon)Assert.Single(WorldEventHandler.Instance.Units.Get());
		Assert.Equal(money - GameManager.Instance.settlerWagonCosts, GameManager.Money);
		SettlerScene.SettleTree(wagon);
		Engine.RunFrame();

		Vector3 inside = first.CachedTransform.position + new Vector3(12f, 0f, 0f);
		wagon.SettleHere(inside, Quaternion.identity, TestGame.Corners(inside, 8f));
		Engine.RunFrame();
		Engine.RunFrame();
		Assert.Single(GameBuildings.halls);
		Assert.Single(WorldEventHandler.Instance.Units.Get());
		Assert.Equal(settlers, WorldEventHandler.Instance.Humans.Get().Count);

		Vector3 outside = first.CachedTransform.position + new Vector3(120f, 0f, 0f);
		wagon.SettleHere(outside, Quaternion.identity, TestGame.Corners(outside, 8f));
		Engine.RunFrame();
		Engine.RunFrame();
		Assert.Equal(2, GameBuildings.halls.Count);
		Hall second = GameBuildings.halls[1];
		Assert.Empty(WorldEventHandler.Instance.Units.Get());
		List<Human> later = WorldEventHandler.Instance.Humans.Get().Where(h => h.homeTownEntityId == second.EntityId).ToList();
		Assert.Equal(GameCreatures.gc.humanTypes[0].spawnAfterStart, later.Count);
		Assert.Equal(settlers + later.Count, WorldEventHandler.Instance.Humans.Get().Count);
		TestGame.End();
	}

	// Every live tick (once a second of real time) a hired settler's attributes move by their
	// tick value times the game's speed: one that ticks down (hunger) costs mood once at or below
	// its critical value and counts time spent at zero; one that ticks up counts time spent at one
	// and costs nothing when its malus is off. A settler sent out of town no longer ticks.
	[Fact]
	public void AttributesTickWithTimeAndCostMood()
	{
		SettlerScene.Start("1234");
		Population pioneers = GameCreatures.gc.populations[0];
		GameAttribute hunger = pioneers.attributes.First(a => a.key == "hunger");
		hunger.dTickValue = SettlerScene.Value(0.125f);
		hunger.criticalAfter = 0.5f;
		hunger.tickMalus = 1f;
		hunger.dTickMalus = SettlerScene.Value(0.0625f);
		GameAttribute con = pioneers.attributes.First(a => a.key == "con");
		con.dTickValue = SettlerScene.Value(0.5f);
		con.criticalAfter = 0.25f;
		SettlerScene.Settle();
		List<Human> settlers = WorldEventHandler.Instance.Humans.Get();
		Human fired = settlers[2];
		fired.FireOutOfTown();

		SettlerScene.LiveTicks(2);
		Human human = settlers[0];
		Assert.Equal(0.75f, human.Hunger);
		Assert.Equal(1f, human.CoN.Value);
		Assert.Equal(1f, human.CoN.BufferTime);
		Assert.Equal(1f, human.Mood);
		TopOverview.Instance.SpeedFast();
		SettlerScene.LiveTicks(2);
		// Twice as fast: 0.5 after the first tick (critical: malus), 0.25 after the second.
		Assert.Equal(0.25f, human.Hunger);
		Assert.Equal(1f - 2 * 2 * 0.0625f, human.Mood);
		Assert.Equal(0f, human.HungerBufferTime);
		SettlerScene.LiveTicks(2);
		Assert.Equal(0f, human.Hunger);
		Assert.Equal(4f, human.HungerBufferTime);
		Assert.Equal(1f + 4 * 2f, human.CoN.BufferTime);
		Assert.Equal(1f - 4 * 2 * 0.0625f, human.Mood);
		Assert.Equal(human.Hunger, settlers[1].Hunger);
		Assert.Equal(1f, fired.Hunger);
		TestGame.End();
	}

	// A settler's needs (the resources of its population) tick like its attributes: water falls
	// and costs mood at its critical value, drink rises and counts the time spent at one. Carried
	// water, once consumed (the HumanConsumeCarry task), fills the need and the attribute that it
	// refills back to their start values. A need below its mark with none of it in town warns of
	// short supply, and the warning's icon shows its tooltip on hover.
	[Fact]
	public void NeedsTickAndConsumingRefillsThem()
	{
		SettlerScene.Start("1234");
		Population pioneers = GameCreatures.gc.populations[0];
		GameAttribute thirst = pioneers.attributes.First(a => a.key == "thirst");
		thirst.dTickValue = SettlerScene.Value(0.25f);
		ResourceType water = SettlerScene.Resource(EntityType.Water);
		water.startValue = 1f;
		water.substractTick = true;
		water.dTickValue = SettlerScene.Value(0.25f);
		water.criticalAfter = 0.5f;
		water.dTickMalus = SettlerScene.Value(0.125f);
		water.consumptionRefillAttribute = thirst;
		ResourceType drink = SettlerScene.Resource(EntityType.Alcohol);
		drink.dTickValue = SettlerScene.Value(0.5f);
		drink.criticalAfter = 1f;
		pioneers.needs = new GameType[] { water, drink };
		SettlerScene.Resources(water, drink);
		GameResources.gr.food = new ResourceType[0];
		SettlerScene.Settle();
		Human human = WorldEventHandler.Instance.Humans.Get()[0];

		SettlerScene.LiveTicks(3);
		Assert.Equal(0.25f, human.GetNeed("Water").Value);
		Assert.Equal(1f - 2 * 0.125f, human.Mood);
		Assert.Equal(1f, human.GetNeed("Alcohol").Value);
		Assert.Equal(2f, human.GetNeed("Alcohol").BufferTime);
		Assert.Equal(0.25f, human.Thirst);
		// Below its consume mark, with no water in the town (its hall and a tent): the short-supply
		// warning shows water.
		water.consumeAfter = 0.5f;
		BuildingType tent = SettlerScene.Building<Building>(EntityType.Workertent, 4);
		SettlerScene.AddBuildingTypes(tent);
		TestGame.Spawn<Building>(tent, GameBuildings.halls[0], new Vector3(20f, 0f, 0f));
		Assert.Equal(TaskStatus.Failure, TestGame.Run(new HumanFindNeedAttrBuilding { humanObject = new SharedObject { Value = human }, freeTime = new SharedBool(), buildingFound = new SharedObject() }));
		ResWarningItem warning = WarningItemManager.Instance.warningGrid.GetComponentInChildren<ResWarningItem>();
		Assert.Same(water, warning.resType);
		// The pointer resting on the warning's icon shows its tooltip.
		ScreensTests.Hover(warning.gameObject);
		Assert.True(GameTooltip.isVisible);
		Assert.Equal("messages/ingame/short_supply_warning", GUIWindows.Instance.GetComponentInChildren<GameTooltip>().text.text);

		human.SetCarryResource(EntityType.Water, 1f);
		SettlerScene.Tree(human.gameObject, false, new HumanConsumeCarry { humanObject = new SharedObject { Value = human } });
		Engine.RunFrame();
		Assert.False(human.HasCarryResource);
		Assert.Equal(1f, human.GetNeed("Water").Value);
		Assert.Equal(1f, human.Thirst);
		TestGame.End();
	}

	// A settler whose hunger has stayed at zero long enough dies of hunger (the HumanIsLiveDeath and
	// HumanDie tasks): it drops out of the population count and is the body that the undertaker
	// finds in town; lying there it catches cholera, then rots away.
	[Fact]
	public void StarvedSettlerDiesCatchesCholeraAndRots()
	{
		Hall hall = SettlerScene.Found("1234");
		GameManager.Instance.humanPlaqueByDeathAfter = 2f;
		GameManager.Instance.humanRotAfter = 6f;
		Population pioneers = GameCreatures.gc.populations[0];
		// A second of game time: the settlers are counted.
		TestGame.Frames(31);
		Assert.Equal(3, pioneers.populationAmount);
		pioneers.attributes.First(a => a.key == "hunger").dTickValue = SettlerScene.Value(0.5f);
		Human human = WorldEventHandler.Instance.Humans.Get()[0];
		SharedObject self = new SharedObject { Value = human };
		HumanDie die = new HumanDie { humanObject = self, goDie = new SharedBool(), withBlood = new SharedBool(), goDieBlood = new SharedBool() };
		SettlerScene.Tree(human.gameObject, true, TestGame.Parent<Selector>(new HumanIsDead { humanObject = self },
			TestGame.Parent<Sequence>(new HumanIsLiveDeath { humanObject = self, bufferTime = 2f }, die)));
		SettlerScene.LiveTicks(2);
		Assert.False(human.IsDead);
		SettlerScene.LiveTicks(1);
		Assert.True(human.IsDead);
		Assert.Equal(DeathReason.Hunger, human.deathReason);
		SettlerScene.LiveTicks(3);
		Assert.Equal(2, pioneers.populationAmount);
		Assert.Equal(3, pioneers.maxPopulationAmount);
		Assert.Same(human, GameCreatures.gc.NearestDeadHuman(hall.CachedTransform.position, 0f, hall.EntityId));
		Assert.Equal(HumanDiseaseType.None, human.disease);
		SettlerScene.LiveTicks(1);
		Assert.Equal(HumanDiseaseType.Cholera, human.disease);
		Assert.True(human.flies.activeSelf);
		SettlerScene.LiveTicks(4);
		Assert.DoesNotContain(human, WorldEventHandler.Instance.Humans.Get());
		Assert.Null(GameCreatures.gc.NearestDeadHuman(hall.CachedTransform.position, 0f, hall.EntityId));
		TestGame.End();
	}

	// A settler's population level is its home's: homeless or in a tent a pioneer, in a finished
	// house a settler (a tent upgraded to a house counts once the house is built). The game counts
	// the hired and living of each level every second; a level is unlocked once every resource it
	// needs has been produced.
	[Fact]
	public void HomesSetThePopulationLevel()
	{
		ResourceType water = SettlerScene.Resource(EntityType.Water);
		Population settlers = SettlerScene.Population(PopulationType.Settler, water);
		SettlerScene.Start("1234", settlers);
		Population pioneers = GameCreatures.gc.populations[0];
		BuildingType house = SettlerScene.Building<Building>(EntityType.SimpleHouse, 4);
		BuildingType tent = SettlerScene.Building<Building>(EntityType.Workertent, 4);
		tent.nextUpgradeBuilding = house;
		SettlerScene.AddBuildingTypes(tent, house);
		pioneers.homeBuildings = new BuildingType[] { tent };
		settlers.homeBuildings = new BuildingType[] { house };
		SettlerScene.Resources(water);
		Hall hall = SettlerScene.Settle();
		List<Human> humans = WorldEventHandler.Instance.Humans.Get();
		Assert.All(humans, h => Assert.Equal(2f, h.Accommodation));

		Building tentInTown = TestGame.Spawn<Building>(tent, hall, new Vector3(20f, 0f, 0f));
		foreach (Human h in humans)
		{
			SettlerScene.Tree(h.gameObject, false, new HumanSetHomeBuilding { humanObject = new SharedObject { Value = h }, withHotels = false });
		}
		Engine.RunFrame();
		Assert.All(humans, h => Assert.Same(tentInTown, h.homeBuilding));
		Assert.All(humans, h => Assert.Equal(PopulationType.Pioneer, h.PopulationType));
		Assert.Equal(1.5f, humans[0].Accommodation);
		Assert.Equal(1, tentInTown.FreeHomeSlots());

		// The tent's upgrade button; the player then closes the building's profile (not in the scene).
		tentInTown.Upgrade();
		InputController.SelectedEntities.Clear();
		WorldEventHandler.Instance.SelectedBuilding.Set(null);
		Building houseInTown = humans[0].homeBuilding;
		Assert.Equal(EntityType.SimpleHouse, houseInTown.entityType);
		Assert.True(houseInTown.Unfinished);
		Assert.All(humans, h => Assert.Same(houseInTown, h.homeBuilding));
		Assert.Equal(PopulationType.Pioneer, humans[0].PopulationType);
		houseInTown.Build();
		Assert.False(houseInTown.Unfinished);
		Assert.All(humans, h => Assert.Equal(PopulationType.Settler, h.PopulationType));
		Assert.Equal(1f, humans[0].Accommodation);
		// Counted once a second of game time.
		SettlerScene.LiveTicks(4);
		Assert.Equal(0, pioneers.populationAmount);
		Assert.Equal(3, settlers.populationAmount);

		Assert.True(GameCreatures.IsPopulationLocked(settlers));
		GameResources.AddProducedResourceType(water);
		Assert.False(GameCreatures.IsPopulationLocked(settlers));
		TestGame.End();
	}

	// Newcomers come to a town (the hall's HallHumanSpawner task) only while nobody in it is
	// homeless and homes of the first population are free: one for each free home, hired and on
	// their way in.
	[Fact]
	public void NewcomersComeWhileHomesAreFree()
	{
		SettlerScene.Start("1234");
		BuildingType tent = SettlerScene.Building<Building>(EntityType.Workertent, 4);
		SettlerScene.AddBuildingTypes(tent);
		GameCreatures.gc.populations[0].homeBuildings = new BuildingType[] { tent };
		Hall hall = SettlerScene.Settle();
		List<Human> humans = WorldEventHandler.Instance.Humans.Get();
		List<Human> settlers = humans.ToList();
		TestGame.Spawn<Building>(tent, hall, new Vector3(20f, 0f, 0f));
		SettlerScene.Tree(hall.gameObject, true, new HallHumanSpawner { buildingObject = new SharedObject { Value = hall }, spawnRadius = 10f, maxHumanSpawn = 3 });
		TestGame.Frames(2);
		Assert.Equal(settlers.Count, humans.Count);

		foreach (Human h in settlers)
		{
			SettlerScene.Tree(h.gameObject, false, new HumanSetHomeBuilding { humanObject = new SharedObject { Value = h }, withHotels = false });
		}
		TestGame.Frames(2);
		Human newcomer = Assert.Single(humans.Except(settlers));
		Assert.Equal(hall.EntityId, newcomer.homeTownEntityId);
		Assert.True(newcomer.hired && newcomer.entersTown && newcomer.IsHomeless);
		Assert.True(Vector3.Distance(hall.doorPosition.position, newcomer.CachedTransform.position) < 10f);
		TestGame.Frames(2);
		Assert.Equal(settlers.Count + 1, humans.Count);
		TestGame.End();
	}

	// A settler catches the flu at the rate of the season and its lodging (the HumanDiseases
	// task); sick, it loses health and mood every live tick and the town is told that it has no
	// doctor. A doctor's house lets in only the sick or injured; there the sickness and the injury
	// are healed (the doctor's tasks), and the healed settler is immune for a while.
	[Fact]
	public void FluMakesSettlersSickAndTheDoctorHealsThem()
	{
		Hall hall = SettlerScene.Found("1234");
		HumanDisease flu = GameManager.Instance.GetDiseaseByType(HumanDiseaseType.Flu);
		flu.summerInfectionRate = flu.fallInfectionRate = flu.winterInfectionRate = 100;
		flu.healthLoss = 0.125f;
		flu.immuneTimeAfterInfection = 3f;
		GameManager.Instance.dDiseaseMoodMalus = SettlerScene.Value(0.0625f);
		List<Human> humans = WorldEventHandler.Instance.Humans.Get();
		Human sick = humans[0];
		Human healthy = humans[1];
		SharedObject patient = new SharedObject { Value = sick };
		SettlerScene.Tree(sick.gameObject, false, new HumanDiseases { humanObject = patient, tick = 0f });
		TestGame.FramesWhile(100, () => sick.disease == HumanDiseaseType.None);
		// The season is over: nobody else falls ill by chance.
		flu.summerInfectionRate = flu.fallInfectionRate = flu.winterInfectionRate = 0;
		Assert.Equal(HumanDiseaseType.Flu, sick.disease);
		Assert.True(sick.HasIcon("Flu"));

		SettlerScene.LiveTicks(2);
		Assert.Equal(1f - 2 * 0.125f, sick.Health);
		Assert.Equal(1f - 2 * 0.0625f, sick.Mood);
		Assert.Equal(DeathReason.Disease, sick.deathReason);
		Assert.True(GameMessages.OnCooldown("doctorMissing" + hall.EntityId));
		Assert.Equal(HumanDiseaseType.None, healthy.disease);
		Assert.Equal(1f, healthy.Health);

		BuildingType doctorType = SettlerScene.Building<Doctor>(EntityType.DoctorBuilding, 0);
		SettlerScene.AddBuildingTypes(doctorType);
		Building doctor = TestGame.Spawn<Building>(doctorType, hall, new Vector3(20f, 0f, 0f));
		healthy.actionToDo = PlayerAction.Move;
		Assert.False(doctor.HumanCanEnter(healthy));
		Assert.Equal(PlayerAction.None, healthy.actionToDo);
		SharedObject house = new SharedObject { Value = doctor };
		SettlerScene.Tree(sick.gameObject, false, new HumanIsSick { humanObject = patient }, new HumanCanGoToDoctor { humanObject = patient },
			new HumanCanEnterBuilding { humanObject = patient, buildingObject = house }, new HumanRemoveDiseases { humanObject = patient }, new HumanHealUp { humanObject = patient });
		Engine.RunFrame();
		Assert.Equal(HumanDiseaseType.None, sick.disease);
		Assert.False(sick.HasIcon("Flu"));
		Assert.Equal(DeathReason.None, sick.deathReason);
		Assert.Equal(1f, sick.Health);
		Assert.Equal(3f, sick.diseaseImmunity);
		SettlerScene.LiveTicks(3);
		Assert.Equal(0f, sick.diseaseImmunity);
		TestGame.End();
	}

	// The HumanLive task, every update of a settler's tree: hunger falls by the type's hunger tick,
	// an illness costs health, and at zero hunger the health is gone. (The settler's own live
	// tick costs health too: counted by the immunity that it counts down.)
	[Fact]
	public void HumanLiveTaskStarvesAndSickens()
	{
		SettlerScene.Found("1234");
		GameCreatures.gc.humanTypes[0].hungerTick = 0.125f;
		HumanDisease flu = GameManager.Instance.GetDiseaseByType(HumanDiseaseType.Flu);
		flu.healthLoss = 0.0625f;
		Human human = WorldEventHandler.Instance.Humans.Get()[0];
		human.SetDisease(flu);
		human.diseaseImmunity = 100f;
		SettlerScene.Tree(human.gameObject, false, new HumanLive { humanObject = new SharedObject { Value = human } });
		TestGame.Frames(4);
		Assert.Equal(0.5f, human.Hunger);
		float liveTicks = 100f - human.diseaseImmunity;
		Assert.Equal(1f - (4 + liveTicks) * 0.0625f, human.Health);
		TestGame.Frames(4);
		Assert.Equal(0f, human.Hunger);
		Assert.Equal(0f, human.Health);
		// Its energy below 1 is low.
		Assert.Equal(TaskStatus.Success, TestGame.Run(new HumanEnergyLow { energyLevel = new SharedFloat { Value = 0.5f } }));
		TestGame.End();
	}

	// The CreatureRotateTo task with negativeRotation turns a settler away from the given rotation,
	// each time that it runs again, and leaves the given rotation as it is.
	[Fact]
	public void ASettlerTurnsAwayFromTheRotationEachTime()
	{
		SettlerScene.Found("1234");
		Human human = WorldEventHandler.Instance.Humans.Get()[0];
		SharedQuaternion rotation = new SharedQuaternion { Value = Quaternion.Euler(0f, 90f, 0f) };
		SettlerScene.Tree(human.gameObject, true, new CreatureRotateTo { humanObject = new SharedObject { Value = human }, rotation = rotation,
			rotationSpeed = new SharedFloat { Value = 1000f }, noAnimation = new SharedBool { Value = true }, negativeRotation = new SharedBool { Value = true } });
		for (int i = 0; i < 4; i++)
		{
			TestGame.Frames(1);
			Assert.Equal(Quaternion.Euler(0f, 90f, 0f), rotation.Value);
			Assert.InRange(Quaternion.Angle(Quaternion.Euler(0f, 270f, 0f), human.CachedTransform.rotation), 0f, 0.1f);
		}
		TestGame.End();
	}

	// What a settler leaves on the ground (the HumanSpawnShit and CreateCampfireAtPosition tasks,
	// from the scene's Objects pool): droppings whose tint fades every ten seconds, and a campfire of
	// its town that burns, then goes out and is removed at its first check with nobody at it.
	[Fact]
	public void SettlersDroppingsFadeAndAnEmptyCampfireGoesOut()
	{
		Hall hall = SettlerScene.Found("1234");
		Human human = WorldEventHandler.Instance.Humans.Get()[0];
		SharedObject self = new SharedObject { Value = human };
		Assert.Equal(TaskStatus.Success, TestGame.Run(new HumanSpawnShit { humanObject = self }));
		Crap crap = Object.FindObjectOfType<Crap>();
		Assert.Same(human, crap.fromHuman);
		Vector3 at = hall.CachedTransform.position + new Vector3(15f, 0f, 0f);
		Assert.Equal(TaskStatus.Success, TestGame.Run(new CreateCampfireAtPosition { humanObject = self, position = new SharedVector3 { Value = at } }));
		Campfire campfire = Assert.IsType<Campfire>(Assert.Single(GameManager.GetEntitiesByEntityType(EntityType.Campfire)));
		Assert.Equal(hall.EntityId, campfire.townEntityId);
		Assert.Equal(at, campfire.CachedTransform.position);
		Assert.Contains(campfire, GameObjects.Objects.Values);
		Assert.True(campfire.fireLight.activeSelf);
		TestGame.Frames(310);
		Assert.Equal(0.99f, crap.GetComponent<Renderer>().material.GetColor("_TintColor").a, 3);
		Assert.False(campfire.gameObject.activeSelf);
		Assert.DoesNotContain(campfire, GameObjects.Objects.Values);
		TestGame.End();
	}
}
