using System;
using System.Collections;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class SaveLoadTests
{
	// The game's state as the save holds it: map, clock, money, river and track, camera, the units,
	// and the records that are saved by value, each as the game's own writer writes it (so every
	// field of every saved kind, read back through the type that the save names, must come back).
	static string[] State()
	{
		GameWeather w = GameWeather.Instance;
		IEnumerable[] records = { WorldEventHandler.Instance.Units.Get(), GameContracts.Instance.contractList, GameTransports.TransportList, TransportRoutes.Instance.routes };
		return new[]
		{
			"seed " + ProceduralMap.Seed + ", game " + GameManager.CurrentGameGUID,
			"cells " + string.Join(";", ProceduralMap.MapCenters.Select(c => c.biome + ":" + string.Join(",", c.rotatedCorners))),
			"money " + GameManager.Money + ", time " + GameManager.GameTimeGone + " " + GameManager.InGameTimeGone,
			"day " + w.dayCounter + "/" + w.monthCounter + "/" + w.yearCounter + " " + w.season + " " + w.weather,
			"river " + string.Join(";", RiverGenerator.GetStartTrackTransforms().Concat(RiverGenerator.GetEndTrackTransforms()).Select(t => t.position)),
			"track " + string.Join(";", TrainTrackGenerator.GetStartTrackTransforms().Concat(TrainTrackGenerator.GetEndTrackTransforms()).Select(t => t.position)),
			"camera " + LevelController.Instance.cameraMover.position,
			"prices " + string.Join(",", GameManager.Instance.tradePrice.Select(p => p.Key + "=" + p.Value)),
		}.Concat(records.SelectMany(r => r.Cast<object>()).Select(Written)).ToArray();
	}

	static string Written(object record)
	{
		ES2Writer writer = ES2Writer.Create(LoadSaveManager.settings);
		writer.Write(record);
		writer.Save();
		return record.GetType().Name + " " + Convert.ToBase64String(writer.stream.ReadAllBytes());
	}

	// The nature, buildings, animals and units, each with its place and as the game's writer writes it.
	static string[] Entities()
	{
		IEnumerable[] lists = { WorldEventHandler.Instance.NatureEntities.Get(), WorldEventHandler.Instance.Buildings.Get(), WorldEventHandler.Instance.Animals.Get(), WorldEventHandler.Instance.Units.Get() };
		return lists.SelectMany(l => l.Cast<GameEntity>()).OrderBy(e => e.EntityId).Select(e => e.CachedTransform.position + " " + Written(e)).ToArray();
	}

	// The town's hall and settlers: each in its place, the settlers with their names and attributes
	// (their buffer times tick on while the save loads).
	static string[] Settlers()
	{
		return WorldEventHandler.Instance.Buildings.Get().Select(b => b.CachedTransform.position + " " + b.entityType)
			.Concat(WorldEventHandler.Instance.Humans.Get().Select(h => h.CachedTransform.position + " " + h.humanName + " " + h.Health + " " + h.Mood + " " + h.Hunger + " " + h.Thirst)).ToArray();
	}

	// A started game, its town founded, saved with the pause menu's save button, a new game on another map, and the
	// save loaded from the list: the map, clock, money, river, track, units, records, hall and
	// settlers are back.
	[Fact]
	public void SavedGameLoadsBackFromTheListOverAnotherGame()
	{
		using (new GameDataScope())
		{
			TestGame.NewGame("1234");
			TestGame.Settle();
			TestGame.Frames(150);
			GameManager.Money = 12345;
			GameManager.Instance.tradePrice[EntityType.Log] = 3.5f;
			// A contract, a transport with one merged into it, a route with a stop.
			GameContracts.Instance.contractList.Add(new Contract(ContractType.Item, ContractComplexity.Hard, 5) { companyIdx = 2, amount = 30, payment = 900, accepted = true });
			GameTransports.TransportList.Add(new GameTransport { TransportId = 3, FromId = 1, ToEntityId = 2, Amount = 4, human = "Joe", mergedTransport = new GameTransport { TransportId = 4 } });
			TransportRoute route = new TransportRoute { routeName = "Loop" };
			route.AddPost(null);
			TransportRoutes.Instance.routes.Add(route);
			string[] saved = State().Concat(Settlers()).ToArray();
			MenuManager.Instance.EscLoadGame();
			LoadSaveManager.mgr.nameInput.value = "Frontier";
			LoadSaveManager.mgr.CanSaveSelectedGame();
			Program.Quit();

			TestGame.NewGame("999");
			Assert.NotEqual(saved, State());
			MenuManager.Instance.EscLoadGame();
			LoadSaveSlotItem row = Assert.Single(LoadSaveManager.slotItems);
			row.SelectSaveGame(row.nameLabel);
			LoadSaveManager.mgr.LoadSelectedGame();
			Program.RunUntilStarted();
			Assert.Equal(saved, State().Concat(Settlers()).ToArray());
			TestGame.Frames(100);
			TestGame.NoErrors();
		}
	}

	// A game of trees, a cattle farm and the cattle that it keeps, saved and loaded from the pause
	// menu into the running game: each comes back as it was, the farm with its own cattle, and the
	// farm's tree breeds no more.
	[Fact]
	public void TreesAFarmAndItsCattleLoadBackIntoTheRunningGame()
	{
		using (new GameDataScope())
		{
			BuildingType type = null;
			FarmScene.Start(() =>
			{
				NatureType tree = FarmScene.Forest();
				Program.Serialized(tree.templates[0].Prefab.GetComponent<GameEntity>());
				Cattlefarm prefab;
				type = FarmScene.CattleFarm(3, out prefab);
				Program.Serialized(prefab.farmAnimalType.templates[0].Prefab.GetComponent<GameEntity>());
			});
			// The game's attributes, by which a saved creature's attributes are found again.
			GameManager.Instance.gameAttributes = GameCreatures.gc.animalTypes[0].attributes;
			FarmScene.Place<Cattlefarm>(type, LevelController.Instance.cameraMover.position);
			TestGame.Frames(30);
			string[] saved = Entities();
			Assert.NotEmpty(WorldEventHandler.Instance.NatureEntities.Get());
			Assert.Equal(3, WorldEventHandler.Instance.Animals.Get().Count);
			LoadSaveManager.SaveGame("Ranch");
			MenuManager.Instance.EscLoadGame();
			LoadSaveManager.SelectSaveGame("Ranch");
			LoadSaveManager.mgr.LoadSelectedGame();
			Program.RunUntilStarted();
			Assert.Equal(saved, Entities());
			TestGame.Frames(30);
			Cattlefarm farm = (Cattlefarm)WorldEventHandler.Instance.Buildings.Get()[0];
			Assert.Equal(WorldEventHandler.Instance.Animals.Get(), farm.farmAnimals);
			Assert.Equal(3, farm.farmAnimals.Count);
			TestGame.NoErrors();
		}
	}

	// Autosave, set to every minute on the gameplay tab, counts a minute of play from the game's
	// start, not the time spent in the menu before it, and writes "Autosave N"; with ten of them it
	// rewrites the oldest.
	[Fact]
	public void AutosaveComesAfterTheSetMinutesOfPlayAndReplacesTheOldestOfTen()
	{
		using (new GameDataScope())
		{
			TestGame.NewGame("1234");
			SettingsManager.Instance.SettingsGameplay();
			for (int i = 0; i < 14; i++)
			{
				SettingsManager.Instance.PreviousQS();
			}
			SettingsManager.Instance.AcceptGameplaySettings();
			MenuManager.Instance.QuitGame();
			// Two minutes in the main menu, ten seconds a frame; then a new game.
			Engine.FrameStep = 10f;
			TestGame.Frames(12);
			Engine.FrameStep = 1f / 30f;
			Program.NewGame("1234");
			Engine.FrameStep = 10f;
			TestGame.Frames(5);
			Assert.False(File.Exists(GameDataScope.SaveFile("Autosave 1")));
			TestGame.Frames(3);
			Assert.True(File.Exists(GameDataScope.SaveFile("Autosave 1")));
			Assert.False(LoadSaveManager.mgr.savingGameInfo.activeSelf);

			DateTime start = DateTime.Now.AddHours(-1);
			for (int i = 2; i <= 10; i++)
			{
				File.Copy(GameDataScope.SaveFile("Autosave 1"), GameDataScope.SaveFile("Autosave " + i));
				File.SetLastWriteTime(GameDataScope.SaveFile("Autosave " + i), start.AddMinutes(i == 4 ? -10 : i));
			}
			LoadSaveManager.Autosave();
			Assert.False(File.Exists(GameDataScope.SaveFile("Autosave 11")));
			Assert.True(File.GetLastWriteTime(GameDataScope.SaveFile("Autosave 4")) > start.AddHours(0.5));
			TestGame.NoErrors();
		}
	}

	// A save cut short or one that is no save at all: the load fails, the game catches it, quits to
	// the main menu's load screen and shows the load failure; nothing of the game stays.
	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void DamagedSaveIsRefusedWithTheLoadFailure(bool cutShort)
	{
		using (new GameDataScope())
		{
			TestGame.NewGame("1234");
			LoadSaveManager.SaveGame("Damaged");
			byte[] bytes = File.ReadAllBytes(GameDataScope.SaveFile("Damaged"));
			File.WriteAllBytes(GameDataScope.SaveFile("Damaged"), cutShort ? bytes.Take(bytes.Length / 2).ToArray() : GameUtils.CompressionUtils.CompressGzip(bytes));
			MenuManager.Instance.EscLoadGame();
			LoadSaveManager.slotItems[0].SelectSaveGame(LoadSaveManager.slotItems[0].nameLabel);
			LoadSaveManager.mgr.LoadSelectedGame();
			TestGame.Frames(60);
			Assert.False(GameManager.GameStarted);
			Assert.True(LoadSaveManager.mgr.errorWindow.activeInHierarchy);
			Assert.Equal("menu/load_failure", LoadSaveManager.mgr.errorWindowLabel.text);
			Assert.True(MenuManager.Instance.mainMenuLabelsRoot.activeSelf);
			Assert.False(LoadSaveManager.mgr.saveBtnRoot.activeSelf);
			Assert.Equal("Damaged", Assert.Single(LoadSaveManager.slotItems).nameLabel.text);
			Assert.Empty(WorldEventHandler.Instance.Units.Get());
			Assert.Single(TestGame.Errors);
		}
	}

	// The load screen lists the .sav files newest first with the newest chosen; a name with no file
	// is not chosen; saving under an existing name asks first and overwrites only when confirmed;
	// the remove button deletes the chosen save.
	[Fact]
	public void SaveListShowsSavesNewestFirstAndAsksBeforeOverwriting()
	{
		using (new GameDataScope())
		{
			TestGame.NewGame("1234");
			LoadSaveManager.SaveGame("Old");
			LoadSaveManager.SaveGame("New");
			DateTime old = DateTime.Now.AddDays(-1);
			File.SetLastWriteTime(GameDataScope.SaveFile("Old"), old);
			File.WriteAllText(Path.Combine(Application.persistentDataPath, "SaveGames", "notes.txt"), "");
			LoadSaveManager mgr = LoadSaveManager.mgr;
			MenuManager.Instance.EscLoadGame();
			Assert.Equal(new[] { "New", "Old" }, LoadSaveManager.slotItems.Select(i => i.nameLabel.text));
			Assert.Equal("New", mgr.nameInput.value);
			LoadSaveManager.SelectSaveGame("Gone");
			Assert.Equal("New", mgr.nameInput.value);

			// The name field takes no character that a file name can't hold.
			Assert.Equal((char)0, mgr.nameInput.onValidate("Old", 3, '/'));
			mgr.nameInput.value = "Old";
			mgr.CanSaveSelectedGame();
			Assert.True(mgr.overrideQuestion.activeSelf);
			Assert.Equal(old, File.GetLastWriteTime(GameDataScope.SaveFile("Old")));
			mgr.SaveSelectedGame();
			Assert.False(mgr.overrideQuestion.activeSelf);
			Assert.Equal(new[] { "Old", "New" }, LoadSaveManager.slotItems.Select(i => i.nameLabel.text));

			mgr.RemoveSelectedGame();
			Assert.False(File.Exists(GameDataScope.SaveFile("Old")));
			Assert.Equal("New", Assert.Single(LoadSaveManager.slotItems).nameLabel.text);
			TestGame.NoErrors();
		}
	}
}
