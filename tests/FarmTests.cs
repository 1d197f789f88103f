using System.Collections.Generic;
using System.Linq;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using Xunit;

public class FarmTests
{
	// Nature as the map places it and the lumberjack and the forester use it: trees in the forest
	// cells, the nearest grown tree spawned, felled, fallen and removed, and a replanted sapling
	// found only once it has grown. The felling sets and calls what the lumberjack's tasks do
	// (GameTreeSetCut, FallTree, GameTreeTop's landing, RemoveTree); the planting runs the
	// forester's HumanPlantTree task in a tree.
	[Fact]
	public void TheMapsTreesAreFelledRemovedAndReplanted()
	{
		NatureType type = null;
		FarmScene.Start(() =>
		{
			type = FarmScene.Forest();
		});
		List<CellObject2> trees = ClusterManager2.cachedCellObjects.Where(c => c.gameType == type).ToList();
		Assert.NotEmpty(trees);
		Assert.All(trees, c => Assert.Equal(Biome.Forest, ProceduralMap.Instance.GetBiomByPoint(c.SpawnPosition)));

		Vector3 woods = trees[0].SpawnPosition + new Vector3(1f, 0f, 0f);
		CellObject2 co = ClusterManager2.Instance.GetNearestCellObjectByEntityType(EntityType.Tree, woods, 20f);
		Assert.Same(trees[0], co);
		GameTree tree = (GameTree)co.GetEntity(true);
		Assert.Contains(tree, WorldEventHandler.Instance.NatureEntities.Get());
		tree.cut = true;
		tree.Fall(woods);
		Assert.NotSame(co, ClusterManager2.Instance.GetNearestCellObjectByEntityType(EntityType.Tree, woods, 20f));
		tree.IsFallen();
		Assert.True(tree.fallen && co.ignoreVirtualCellCollider);
		tree.Remove();

		Vector3 clearing = trees[0].SpawnPosition;
		TestGame.Run(new HumanPlantTree { position = TestGame.Variable<SharedVector3>("position") }, new SharedVector3 { Name = "position", Value = clearing });
		Assert.Null(ClusterManager2.Instance.GetNearestCellObjectByEntityType(EntityType.Tree, clearing, 0.5f));
		FarmScene.FastForward(GameManager.Instance.defaultTreeGrowTime);
		Assert.DoesNotContain(co, ClusterManager2.cachedCellObjects);
		Assert.DoesNotContain(tree, WorldEventHandler.Instance.NatureEntities.Get());
		CellObject2 sapling = ClusterManager2.Instance.GetNearestCellObjectByEntityType(EntityType.Tree, clearing, 0.5f);
		Assert.NotNull(sapling);
		Assert.Equal(GameManager.Instance.defaultTreeGrowTime, sapling.growTime);
		TestGame.End();
	}

	// Wild animals as the map places them and the hunter uses them: herds in the grassland cells,
	// those near the camera placed with the map entry's meat and leather; an animal shot dead, its
	// meat and leather taken and skinned by the hunter's tasks (a tree of AnimalSetDead,
	// AnimalTakeMeat, AnimalTakeLeather and SkinAnimal), its carcass sick after the cholera delay
	// and gone after the despawn delay.
	[Fact]
	public void TheMapsWildAnimalsAreHuntedForMeatAndLeatherAndRot()
	{
		AnimalType type = null;
		FarmScene.Start(() =>
		{
			type = FarmScene.Stags();
		});
		List<CellObject2> herds = ClusterManager2.cachedCellObjects.Where(c => c.gameType == type).ToList();
		Assert.NotEmpty(herds);
		Assert.All(herds, c => Assert.Equal(Biome.Grassland, c.biom));
		TestGame.Frames(30);
		List<Animal> animals = WorldEventHandler.Instance.Animals.Get();
		Assert.NotEmpty(animals);
		Animal deer = animals[0];
		Assert.Equal(new int[] { 3, 2 }, new int[] { deer.MeatAmount, deer.LeatherAmount });
		Assert.Equal(1f, deer.Health);

		Sequence hunt = new Sequence();
		hunt.AddChild(new AnimalSetDead { animalObject = TestGame.Variable<SharedObject>("animal") });
		for (int i = 0; i < 3; i++)
		{
			hunt.AddChild(new AnimalTakeMeat { animalObject = TestGame.Variable<SharedObject>("animal") });
		}
		hunt.AddChild(new AnimalTakeLeather { animalObject = TestGame.Variable<SharedObject>("animal") });
		hunt.AddChild(new SkinAnimal { animalObject = TestGame.Variable<SharedObject>("animal") });
		hunt.AddChild(new AnimalHasMeat { animalObject = TestGame.Variable<SharedObject>("animal") });
		Assert.Equal(TaskStatus.Failure, TestGame.Run(hunt, new SharedObject { Name = "animal", Value = deer }));
		Assert.True(deer.IsDead && deer.skinned && deer.used);
		Assert.Equal(new int[] { 0, 1 }, new int[] { deer.MeatAmount, deer.LeatherAmount });
		CellObject2 carcass = deer.cellObject2;
		FarmScene.FastForward(type.choleraDelay + 10f);
		Assert.Equal(HumanDiseaseType.Cholera, deer.disease);
		FarmScene.FastForward(type.despawnDelay - type.choleraDelay);
		Assert.DoesNotContain(deer, WorldEventHandler.Instance.Animals.Get());
		Assert.DoesNotContain(carcass, ClusterManager2.cachedCellObjects);
		TestGame.End();
	}

	// An animal farm as its tree keeps it (AnimalFarmAnimalLimitReached, else AnimalFarmSpawnAnimal):
	// animals spawned into its pen up to its limit, registered as the game's animals and roaming
	// the pen; one dies by AnimalFarmRandomDie, leaving the minimum reached; the feed the farm asks
	// for follows its ground, and in the winter its tree (FarmRequiredFood) asks for the most.
	[Fact]
	public void AnAnimalFarmBreedsUpToItsLimitAndLosesAnimals()
	{
		BuildingType type = null;
		FarmScene.Start(() =>
		{
			Cattlefarm prefab;
			type = FarmScene.CattleFarm(4, out prefab);
			prefab.groundQuality = 7;
		});
		Vector3 site = LevelController.Instance.cameraMover.position;
		Cattlefarm farm = FarmScene.Place<Cattlefarm>(type, site);
		TestGame.Frames(10);
		Assert.Equal(4, farm.farmAnimals.Count);
		Assert.Equal(4, farm.currentAnimals);
		Assert.All(farm.farmAnimals, a => Assert.Same(farm, a.homeBuilding));
		Assert.Equal(farm.farmAnimals, WorldEventHandler.Instance.Animals.Get());
		Assert.Equal(3, farm.RequiredFoodAmount);

		FarmScene.FastForward(60f);
		Assert.All(farm.farmAnimals, a => Assert.InRange(a.CachedTransform.position.x, site.x - 5f, site.x + 5f));
		Assert.Contains(farm.farmAnimals, a => a.CachedTransform.position != a.startPosition);

		FarmAnimal first = farm.farmAnimals[0];
		Sequence die = TestGame.Parent<Sequence>(new AnimalFarmRandomDie { buildingObject = TestGame.Variable<SharedObject>("building") },
			new AnimalFarmAnimalMinReached { buildingObject = TestGame.Variable<SharedObject>("building") });
		Assert.Equal(TaskStatus.Success, TestGame.Run(die, new SharedObject { Name = "building", Value = farm }));
		Assert.True(first.IsDead);
		Assert.DoesNotContain(first, farm.farmAnimals);
		Assert.Equal(3, farm.currentAnimals);

		GameWeather.Instance.monthCounter = 4;
		TestGame.Frames(1);
		AdvancedBehaviorTree feed = FarmScene.Tree(new FarmRequiredFood { buildingObject = TestGame.Variable<SharedObject>("building"), food = TestGame.Variable<SharedInt>("food") }, new SharedObject { Name = "building", Value = farm }, new SharedInt { Name = "food" });
		AITickManager.Tick(feed);
		Assert.Equal(10, farm.RequiredFoodAmount);
		Assert.Equal(5, feed.GetVariable("food").GetValue());
		TestGame.End();
	}

	// A crop field placed from the build menu in the town (its ghost at its least size, 2 x 2 tiles,
	// paid for each tile, the soil measured) as its tree works it (CropFieldCheck, then
	// CropFieldFindEmptyField and CropFieldPlantTile, every tick): its tiles laid out over the
	// field, each sown with the field's crop, grown through the five stages at the speed of the
	// field's soil, and cleared when the winter comes, with nothing sown in the winter.
	[Fact]
	public void ACropFieldIsSownGrownAndClearedInWinter()
	{
		BuildingType type = null;
		FarmScene.Start(() =>
		{
			Sequence work = TestGame.Parent<Sequence>(new CropFieldCheck { buildingObject = TestGame.Variable<SharedObject>("building") },
				new CropFieldFindEmptyField { buildingObject = TestGame.Variable<SharedObject>("building"), resultPosition = TestGame.Variable<SharedSystemObject>("tile") },
				new CropFieldPlantTile { buildingObject = TestGame.Variable<SharedObject>("building"), workPosition = TestGame.Variable<SharedSystemObject>("tile") });
			CropField prefab;
			type = FarmScene.CropField(out prefab, work);
			prefab.cropType = CropType.Corn;
			// The grassland's ground is the best soil (the terrain's texture 5).
			FarmScene.Biom(Biome.Grassland).splatMaps = new SplatMap[] { new SplatMap { splatMapIndex = 5, minWeight = 1f, maxWeight = 1f } };
		});
		Vector3 site = TestGame.Settle().CachedTransform.position + new Vector3(14f, 0f, 0f);
		int money = GameManager.Money;
		CropField field = (CropField)BuildingScene.Place(type, site);
		field.behaviorTree.SetVariableValue("building", field);
		Assert.Equal(money - 4 * 10, GameManager.Money);
		Assert.Equal(10, field.groundQuality);
		Assert.Equal(4, field.workPositions.Length);
		Vector3[] tiles = field.workPositions.Select(wp => wp.positionTransform.position - field.CachedTransform.position).ToArray();
		Assert.True(tiles[0] == new Vector3(-1.5f, 0.01f, -1.5f) && tiles[1] == new Vector3(-1.5f, 0.01f, 1.5f) && tiles[3] == new Vector3(1.5f, 0.01f, 1.5f));

		TestGame.Frames(7);
		Assert.All(field.workPositions, wp => Assert.Equal(1, wp.loadStep));
		Assert.All(field.cropTiles.Values, t => Assert.Equal(CropType.Corn, t.cropType));
		Assert.True(field.cropTiles.Values.First().cropLevels[1].cropLevel[0].gameObject.activeSelf);
		// Each stage grown shows at once.
		TestGame.Frames(3600 / 10);
		Assert.All(field.workPositions, wp => Assert.Equal(2, wp.loadStep));
		Assert.True(field.cropTiles.Values.First().cropLevels[1].cropLevel[1].gameObject.activeSelf);
		TestGame.Frames(4 * 3600 / 10);
		Assert.All(field.workPositions, wp => Assert.Equal(6, wp.loadStep));
		Assert.True(field.cropTiles.Values.First().cropLevels[1].cropLevel[4].gameObject.activeSelf);

		GameWeather.Instance.monthCounter = 4;
		TestGame.Frames(10);
		Assert.Equal(GameWeather.Season.Winter, GameWeather.Instance.season);
		Assert.All(field.workPositions, wp => Assert.Equal(0, wp.loadStep));
		Assert.DoesNotContain(field.cropTiles.Values, t => t.cropLevels[1].cropLevel.Any(l => l.gameObject.activeSelf));
		TestGame.End();
	}

	// Wild herds breed as the map options allow (MenuManager.ToggleWildBreed): with breeding on, a
	// grown herd's leader brings forth calves into its herd, which grow up; with it off, no herd
	// grows.
	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void WildHerdsBreedOnlyWhenTheMapAllowsIt(bool breed)
	{
		AnimalType type = null;
		FarmScene.Start(() =>
		{
			type = FarmScene.Stags();
		});
		UIToggle toggle = new GameObject("WildBreedToggle").AddComponent<UIToggle>();
		toggle.value = breed;
		MenuManager.Instance.ToggleWildBreed(toggle);
		int herds = ClusterManager2.cachedCellObjects.Count(c => c.gameType == type);
		// At ten times the speed, for a herd breeds only while it is seen walking, on its AI's
		// one-second ticks.
		FarmScene.FastForward(290f, 10f);
		List<Animal> calves = WorldEventHandler.Instance.Animals.Get().Where(a => a.cellObject2 != null && a.cellObject2.growTime > 0f).ToList();
		Assert.Equal(herds + calves.Count, ClusterManager2.cachedCellObjects.Count(c => c.gameType == type));
		Assert.Equal(breed, calves.Count > 0);
		foreach (Animal calf in calves)
		{
			Assert.Equal(calf.leader.cellObject2.herdId, calf.cellObject2.herdId);
			Assert.Equal(3, calf.leader.cellObject2.currentHerdSize);
			Assert.InRange(calf.transform.localScale.x, 0.5f, 0.99f);
		}
		FarmScene.FastForward(GameManager.Instance.defaultAnimalGrowTime / 2f);
		Assert.All(calves, c => Assert.Equal(Vector3.one, c.transform.localScale));
		TestGame.End();
	}

	// Aggressive animals as the map options allow them (MenuManager.ToggleAggrAnimals): the hall's
	// tree (HallAnimalSpawner) brings the animal event's wolves near the settlement, headed for the
	// hall, and then waits out the event's cooldown; with aggressive animals off, none come.
	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void AggressiveAnimalsComeToTheSettlementOnlyWhenTheMapAllowsIt(bool aggressive)
	{
		AnimalType wolf = null;
		FarmScene.Start(() =>
		{
			wolf = FarmScene.Animal<Animal>(EntityType.Wolf);
			wolf.aggressive = true;
			FarmScene.Scene<GameManager>().animalEvents = new AnimalEvent[] { new AnimalEvent { type = wolf, percentChance = 100, cooldownAfter = 600f, spawnMin = 2, spawnMax = 2 } };
		});
		UIToggle toggle = new GameObject("AggrAnimalsToggle").AddComponent<UIToggle>();
		toggle.value = aggressive;
		MenuManager.Instance.ToggleAggrAnimals(toggle);
		Vector3 site = LevelController.Instance.cameraMover.position;
		Building hall = TestGame.Hall(site);
		for (int i = 0; i < 2; i++)
		{
			TestGame.Run(new HallAnimalSpawner { buildingObject = TestGame.Variable<SharedObject>("building") }, new SharedObject { Name = "building", Value = hall });
		}
		List<Animal> wolves = WorldEventHandler.Instance.Animals.Get();
		Assert.Equal(aggressive ? 2 : 0, wolves.Count);
		foreach (Animal a in wolves)
		{
			Assert.True(a.IsAggressive);
			Assert.True(a.CachedAIPathAgent.target.position == site);
			Assert.InRange(Vector3.Distance(a.CachedTransform.position, site), 1f, 102f);
		}
		TestGame.End();
	}
}
