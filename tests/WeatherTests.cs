using System.Collections.Generic;
using System.Linq;
using BehaviorDesigner.Runtime;
using DarkTonic.MasterAudio;
using UnityEngine;
using Xunit;

// The game's clock and speed buttons, the pause menu, weather and seasons, messages, tutorial
// pages, pin tips and the Steam manager, in a game started as the host starts it.
public class WeatherTests : System.IDisposable
{
	// The errors and exceptions that the game logs (the player loop logs what its scripts throw).
	public WeatherTests()
	{
		TestGame.CollectErrors();
	}

	// Each test ends as the host ends (the quit button), also when it fails, so that the next starts
	// a new game; the game has logged no error.
	public void Dispose()
	{
		TestGame.End();
	}

	// The clock as a saved game sets it (LoadSaveManager.LoadAll): day, month and hour, the season
	// of the month already blended in, then CalculateTimes.
	static void SetClock(int day, int month, float hour)
	{
		GameWeather w = GameWeather.Instance;
		w.dayCounter = day;
		w.monthCounter = month;
		w.lastSeason = w.season = (GameWeather.Season)(month - 1);
		w.startTime = hour / 24f;
		w.CalculateTimes();
	}

	static int Minutes
	{
		get { return GameWeather.Instance.hourCounter * 60 + GameWeather.Instance.minuteCounter; }
	}

	// The time of day in minutes, unrounded.
	static float Clock
	{
		get { return GameWeather.Instance.startTime * 24 * 60; }
	}

	// Frames of a third of a second: at the fast-forward speed (3) a frame is a second of game time;
	// a fixed (physics) step a second, as nothing here moves, to keep the long runs short.
	static void Start(string seed, System.Action<List<GameObject>, Transform> data = null)
	{
		TestGame.Start(seed, data);
		Engine.FrameStep = 1f / 3f;
		Time.fixedDeltaTime = 1f;
		Engine.RunFrame();
	}

	// The scene as the player loads it anew, with the scene data, and its first frame (the main
	// menu): no game started.
	static void Menu(System.Action<List<GameObject>, Transform> data = null)
	{
		Engine.Reset();
		Program.BuildScene(data);
		Engine.RunFrame();
	}

	// the speed buttons set the time scale that the game's time and clock run on; paused,
	// both stand still.
	[Fact]
	public void SpeedButtonsSetTheTimeScaleThatTheClockRunsOn()
	{
		Start("4321");
		TopOverview top = TopOverview.Instance;
		GroupBus effects = MasterAudio.GrabBusByName("Effect");
		// Button, time scale, speed, its toggle, in-game minutes in 10 s (an hour is 100 s by day).
		var buttons = new (System.Action press, float scale, GameSpeed speed, UIToggle toggle, float minutes)[]
		{
			(top.SpeedFaster, 3f, GameSpeed.Faster, top.fastforwardToggle, 18f),
			(top.SpeedFast, 2f, GameSpeed.Fast, top.forwardToggle, 12f),
			(top.SpeedPause, 0.0001f, GameSpeed.Paused, top.pauseToggle, 0f),
			(top.SpeedPlay, 1f, GameSpeed.Play, top.playToggle, 6f),
		};
		foreach (var b in buttons)
		{
			b.press();
			Assert.Equal(b.scale, Time.timeScale);
			Assert.Equal(b.speed, GameManager.GameSpeed);
			Assert.Equal(b.scale, effects.pitch);
			Assert.Equal(new[] { b.toggle }, new[] { top.pauseToggle, top.playToggle, top.forwardToggle, top.fastforwardToggle }.Where(t => t.value));
			float inGame = GameManager.InGameTimeGone, played = GameManager.GameTimeGone;
			float clock = Clock;
			TestGame.Frames(30);
			Assert.Equal(b.speed == GameSpeed.Paused ? 0f : 10f * b.scale, GameManager.InGameTimeGone - inGame, 2);
			Assert.Equal(b.speed == GameSpeed.Paused ? 0f : 10f, GameManager.GameTimeGone - played, 2);
			Assert.Equal(b.minutes, Clock - clock, 0.2f);
		}
	}

	// Esc pauses through the WorldEventHandler (MenuManager's CanStart_ and OnStart_PauseGame):
	// the time stops and the pause menu shows; Continue resumes at the speed before, or at play speed
	// when the pause button had paused it. The old in-game menu open, or no game, refuses a pause.
	[Fact]
	public void PauseMenuStopsTheGameAndContinueResumesAtTheSpeedBefore()
	{
		Start("4321");
		vp_Activity pause = WorldEventHandler.Instance.PauseGame;
		MenuManager menu = MenuManager.Instance;
		GroupBus effects = MasterAudio.GrabBusByName("Effect");
		foreach (var speed in new (GameSpeed before, float scale, GameSpeed after)[]
		{
			(GameSpeed.Play, 1f, GameSpeed.Play), (GameSpeed.Fast, 2f, GameSpeed.Fast),
			(GameSpeed.Faster, 3f, GameSpeed.Faster), (GameSpeed.Paused, 1f, GameSpeed.Play)
		})
		{
			TopOverview.Instance.SetSpeedBtn(speed.before);
			Assert.True(pause.TryStart());
			Assert.Equal(0.0001f, Time.timeScale);
			Assert.True(menu.mainEscMenuLabelsRoot.activeInHierarchy);
			Assert.False(menu.mainMenuLabelsRoot.activeSelf);
			Assert.False(GUIManager.Instance.ingameGameObject.activeSelf);
			Assert.True(effects.isPaused);
			float inGame = GameManager.InGameTimeGone;
			float clock = Clock;
			TestGame.Frames(10);
			Assert.Equal(inGame, GameManager.InGameTimeGone);
			Assert.Equal(clock, Clock, 0.01f);

			menu.ContinueGame();
			Assert.False(pause.Active);
			Assert.Equal(speed.scale, Time.timeScale);
			Assert.Equal(speed.after, GameManager.GameSpeed);
			Assert.Equal(speed.scale, effects.pitch);
			Assert.False(effects.isPaused);
			Assert.False(GUIManager.Instance.mainMenuRoot.activeSelf);
			Assert.True(GUIManager.Instance.ingameGameObject.activeSelf);
		}
		GUIManager.Instance.escIngameMenu.SetActive(true);
		Assert.False(pause.TryStart());
		GUIManager.Instance.escIngameMenu.SetActive(false);
		Program.Quit();
		Assert.False(pause.TryStart());
	}

	// the clock runs an hour in 100 s by day and in 75 s by night, on through the evening and
	// the morning (whole hours between the day and night ranges), and from the last day of the
	// fourth month into the next year's spring.
	[Fact]
	public void TheClockRunsThroughDayAndNightIntoTheNextYear()
	{
		Start("4321");
		TopOverview.Instance.SpeedFaster();
		GameWeather w = GameWeather.Instance;
		foreach (var c in new (float hour, int seconds, int minutes, GameWeather.DayTime dayTime)[]
		{
			(10f, 100, 11 * 60, GameWeather.DayTime.Day), (20f, 75, 21 * 60, GameWeather.DayTime.Night),
			(16.9f, 110, 18 * 60, GameWeather.DayTime.Night), (4.9f, 83, 6 * 60, GameWeather.DayTime.Day)
		})
		{
			SetClock(2, 1, c.hour);
			TestGame.Frames(c.seconds);
			Assert.InRange(Minutes, c.minutes - 1, c.minutes + 1);
			Assert.Equal(c.dayTime, w.dayTime);
		}
		SetClock(29, 4, 23.9f);
		int hours = w.HoursInGame;
		TestGame.Frames(10);
		Assert.Equal((0, 1, 1, 2, GameWeather.Season.Spring), (w.hourCounter, w.dayCounter, w.monthCounter, w.yearCounter, w.season));
		// The contracts' hours count on by one hour into the new year.
		Assert.Equal(hours + 1, w.HoursInGame);
	}

	// A prop of the scene shown only in the given seasons: its SeasonFade and the object it shows.
	static GameObject SeasonProp(List<GameObject> roots, params GameWeather.Season[] seasons)
	{
		SeasonFade fade = Program.Ui<SeasonFade>(roots.First(r => r.name == "Level").transform, "SeasonProp");
		fade.seasons = seasons;
		fade.objects = new GameObject[] { Program.Child(fade.transform, "Shown") };
		return fade.objects[0];
	}

	// the new game shows the season's props; when the fall's last night turns the month to
	// winter, winter blends in only from 7 in the morning: the props switch, the materials fade from
	// the fall's texture to the winter's over seasonBlendTime, the terrain gets snow on every layer
	// but the eighth, and the clear weather turns to snowfall.
	[Fact]
	public void WinterBlendsInTheMorningAfterTheMonthTurns()
	{
		GameObject snowman = null, flowers = null;
		Start("4321", (roots, prefabs) =>
		{
			snowman = SeasonProp(roots, GameWeather.Season.Winter);
			flowers = SeasonProp(roots, GameWeather.Season.Spring, GameWeather.Season.Summer, GameWeather.Season.Fall);
		});
		Assert.True(flowers.activeSelf);
		Assert.False(snowman.activeSelf);
		GameWeather w = GameWeather.Instance;
		// A material of the map's cells, handed to the weather as CellObject2 hands it.
		Texture2D[] textures = Enumerable.Range(0, 4).Select(i => new Texture2D(1, 1)).ToArray();
		GameWeather.BlendItem item = new GameWeather.BlendItem
		{
			material = new Material((Shader)null),
			seasonTextures = Enumerable.Range(0, 4).Select(i => new GameWeather.SeasonTexture { season = (GameWeather.Season)i, texture = textures[i] }).ToArray(),
			biomBlendItems = new GameWeather.BiomBlendItem[0]
		};
		w.AddBlendItem(item);
		TopOverview.Instance.SpeedFaster();
		SetClock(29, 3, 23.95f);
		TestGame.Frames(10);
		Assert.Equal((1, 4, GameWeather.Season.Winter, GameWeather.Season.Fall), (w.dayCounter, w.monthCounter, w.season, w.lastSeason));
		for (int i = 0; i < 600 && w.hourCounter < 7; i++)
		{
			Assert.True(flowers.activeSelf);
			Assert.Equal(GameWeather.Season.Fall, w.lastSeason);
			TestGame.Frames(1);
		}
		TestGame.Frames(5);
		float blend = item.material.GetFloat("_valLerp");
		float[] snow = w.TerrainWeather.globalSettingsHolder._snow_strength_per_layer;
		Assert.InRange(blend, 0.1f, 0.9f);
		Assert.Equal(blend, snow[0]);
		Assert.True(snowman.activeSelf);
		Assert.False(flowers.activeSelf);
		Assert.Same(textures[2], item.material.GetTexture("_MainTex"));
		Assert.Same(textures[3], item.material.GetTexture("_BlendTex"));
		TestGame.Frames(20);
		Assert.Equal(GameWeather.Season.Winter, w.lastSeason);
		Assert.Equal(1f, item.material.GetFloat("_valLerp"));
		Assert.Equal(new float[] { 1, 1, 1, 1, 1, 1, 1, 0 }, snow.Take(8));
		Assert.Equal(GameWeather.WeatherType.LightRain, w.weather);
		Assert.True(w.flurries.main.maxParticles > 0);
		Assert.Equal(0, w.rain.main.maxParticles);
	}

	// every 600 s of game time the weather is rolled from the season's chances, the storm
	// first, for a length between the type's least and most seconds; each season here rains the
	// heaviest type that it gives a chance, for a length of its own.
	[Fact]
	public void WeatherIsRolledFromTheSeasonsChances()
	{
		Start("4321");
		GameWeather w = GameWeather.Instance;
		string[] seasons = { "Spring", "Summer", "Fall", "Winter" };
		string[] types = { "lightRain", "rain", "heavyRain", "stormRain" };
		for (int s = 0; s < 4; s++)
		{
			for (int t = 0; t < 4; t++)
			{
				typeof(GameWeather).GetField(types[t] + seasons[s]).SetValue(w, t <= 3 - s ? 100 : 0);
				typeof(GameWeather).GetField(types[t] + seasons[s] + "MinTime").SetValue(w, 61 + s);
				typeof(GameWeather).GetField(types[t] + seasons[s] + "MaxTime").SetValue(w, 61 + s);
			}
		}
		Time.timeScale = 10f;
		for (int s = 0; s < 4; s++)
		{
			SetClock(10, s + 1, 12f);
			TestGame.FramesWhile(200, () => w.weather == GameWeather.WeatherType.Clear);
			Assert.Equal((GameWeather.WeatherType)(5 - s), w.weather);
			Assert.Equal(61 + s, w.currentWeatherLength);
			TestGame.Frames(20);
			Assert.Equal(GameWeather.WeatherType.Clear, w.weather);
		}
	}

	// a storm as a saved game holds it: the rain's particles grow by 2 a frame toward the
	// storm's intensity, and in winter the same weather falls as snow; thunder flashes the ambient
	// light and lightning strikes a point in view, neither in winter; after its length the weather
	// clears.
	[Fact]
	public void StormRainsSnowsInWinterThundersAndClears()
	{
		Start("4321");
		GameWeather w = GameWeather.Instance;
		Engine.FrameStep = 1f / 30f;
		SetClock(10, 2, 12f);
		w.weather = GameWeather.WeatherType.StormRain;
		w.lastWeatherChange = GameManager.InGameTimeGone;
		w.currentWeatherLength = 60;
		TestGame.Frames(10);
		Assert.True(w.IsRaining);
		Assert.Equal((20, 20, 0), (w.rain.main.maxParticles, w.dropletImpacts.main.maxParticles, w.flurries.main.maxParticles));
		Color ambient = RenderSettings.ambientLight;
		w.DoThunder();
		TestGame.Frames(2);
		Assert.NotEqual(ambient, RenderSettings.ambientLight);
		TestGame.Frames(20);
		Assert.Equal(ambient, RenderSettings.ambientLight);
		w.DoLightning();
		GameObject bolt = GameObject.Find("Lightning(Clone)");
		Assert.NotNull(bolt);
		TestGame.Frames(31);
		Assert.True(bolt == null);

		int rain = w.rain.main.maxParticles;
		SetClock(10, 4, 12f);
		TestGame.Frames(10);
		Assert.Equal((rain - 20, 20, 20), (w.rain.main.maxParticles, w.flurries.main.maxParticles, w.flurriesFast.main.maxParticles));
		w.DoLightning();
		TestGame.Frames(2);
		Assert.Equal(ambient, RenderSettings.ambientLight);
		Assert.Null(GameObject.Find("Lightning(Clone)"));

		Engine.FrameStep = 1f / 3f;
		TopOverview.Instance.SpeedFaster();
		TestGame.Frames(60);
		Assert.Equal(GameWeather.WeatherType.Clear, w.weather);
		Assert.False(w.IsRaining);
	}

	// the weather's effect on the settlers' health: a disease's infection rate follows the
	// season (spring takes the summer's), and sleeping outside infects more in the rain, at most
	// 100 %, and in winter on the snowy ground (terrain texture 7).
	[Fact]
	public void DiseaseRatesFollowTheSeasonAndTheRain()
	{
		Menu();
		HumanDisease d = new HumanDisease
		{
			summerInfectionRate = 10, fallInfectionRate = 20, winterInfectionRate = 30,
			summerSleepOSInfectionRate = 40, fallSleepOSInfectionRate = 50, winterSleepOSInfectionRate = 60,
			sleepOutsideRainMultiplicator = 1.5f, sleepOutsideWinterTerrainMultiplicator = 1.5f
		};
		List<(int, int, int, int)> rates = new List<(int, int, int, int)>();
		foreach (GameWeather.Season season in System.Enum.GetValues(typeof(GameWeather.Season)))
		{
			GameWeather.Instance.season = season;
			rates.Add((d.GetInfectionRate(), d.GetSleepOutsideInfectionRate(7), d.GetSleepOutsideInfectionRateWithRain(0), d.GetSleepOutsideInfectionRateWithRain(7)));
		}
		Assert.Equal(new[] { (10, 40, 60, 60), (10, 40, 60, 60), (20, 50, 75, 75), (30, 90, 90, 100) }, rates);
	}

	// a message that a game's task adds (AddGameMessage, in a tree of its own here) shows on
	// every second trigger, 60 s after the first (its afterTimes), then waits out its cooldown;
	// messages pop up at most maxMessages at a time, newest first and each kept in the history, and
	// go after messageDuration, when the next waiting one pops up.
	[Fact]
	public void MessagesPopUpThreeAtATimeAfterTheirCooldown()
	{
		Start("4321");
		TopOverview.Instance.SpeedFaster();
		ExternalBehaviorTree source = Program.TreeAsset(new AddGameMessage
		{
			message = new SharedString { Value = "events/test" },
			icon = new SharedString { Value = "icon_fire" },
			parameter = new SharedString[0],
			entityObject = new SharedObject(),
			position = new SharedVector3 { Value = Vector3.one },
			coolDownTime = new SharedFloat { Value = 30f }
		});
		BehaviorTree tree = new GameObject("MessageTree").AddComponent<BehaviorTree>();
		tree.RestartWhenComplete = true;
		tree.ExternalBehavior = source;
		tree.EnableBehavior();
		List<string> added = new List<string>();
		foreach (int seconds in new[] { 0, 59, 2, 29, 2, 59, 2 })
		{
			TestGame.Frames(seconds);
			int before = GameMessages.messages.Count;
			tree.Tick();
			added.Add(string.Join(",", GameMessages.messages.Skip(before).Select(m => m.message)));
		}
		Assert.Equal(new[] { "", "", "events/test", "", "", "", "events/test" }, added);

		GameMessages.ResetMessages();
		for (int i = 1; i <= 4; i++)
		{
			GameMessages.AddMessage("message " + i, Vector3.one);
		}
		TestGame.Frames(1);
		MessageItem[] popUps = GameMessages.messages.Take(3).Select(m => m.item).ToArray();
		Assert.Equal(new[] { "message 1", "message 2", "message 3" }, popUps.Select(p => p.message.text));
		Assert.Equal(new[] { null, popUps[0], popUps[1] }, popUps.Select(p => p.nextItem));
		Assert.Same(popUps[2], GameMessages.lastMessageItem);
		Assert.Null(GameMessages.messages[3].item);
		Assert.Equal(3, GameMessages.Instance.messageListGrid.transform.childCount);
		TestGame.Frames(33);
		MessageItem last = GameMessages.messages.Single().item;
		Assert.Equal("message 4", last.message.text);
		Assert.Same(last, GameMessages.lastMessageItem);
		Assert.Null(last.nextItem);
		Assert.Equal(4, GameMessages.Instance.messageListGrid.transform.childCount);
	}

	// the new game shows the camera tutorial in its frame; closing a page opens the next
	// (settler, buildings, character movement) until the last closes the frame. Switched off, a page
	// shows only when forced (the transport wagon's, which has no frame).
	[Fact]
	public void TutorialPagesFollowEachOtherUntilSwitchedOff()
	{
		PlayerPrefs.SetInt("settings.gameplay.tutorial", 1);
		try
		{
			Start("4321");
			TutorialManager t = TutorialManager.Instance;
			GameObject[] pages = { t.frame, t.cameraMovementPage, t.settlerPage, t.buildingsPage, t.characterMovementPage, t.transportWagonPage };
			List<GameObject[]> shown = new List<GameObject[]>();
			foreach (System.Action close in new System.Action[] { () => { }, t.CloseTutorialCameraMovement, t.CloseTutorialSettler, t.CloseTutorialBuildings,
				t.CloseTutorialCharacterMovement, () => { t.DisableTutorial(); TutorialManager.ShowTutorial(TutorialPage.Settler); },
				() => TutorialManager.ShowTutorial(TutorialPage.TransportWagon, true) })
			{
				close();
				shown.Add(pages.Where(p => p.activeSelf).ToArray());
			}
			Assert.Equal(new[]
			{
				new[] { t.frame, t.cameraMovementPage }, new[] { t.frame, t.settlerPage }, new[] { t.frame, t.buildingsPage },
				new[] { t.frame, t.characterMovementPage }, new GameObject[0], new GameObject[0], new[] { t.transportWagonPage }
			}, shown);
		}
		finally
		{
			PlayerPrefs.SetInt("settings.gameplay.tutorial", 1);
		}
	}

	// the armed residents button's pin tip shows when the scene starts and follows the button;
	// hidden with its button it goes for this time, but used once (the toggle) it never shows again.
	[Fact]
	public void ArmedResidentsPinTipShowsUntilTheButtonIsUsed()
	{
		PlayerPrefs.SetInt("pintips.armed_resident_btn", 0);
		try
		{
			Start("4321");
			TopOverview top = TopOverview.Instance;
			PinTip tip = GamePinTip.Instance.pintips.Single();
			Assert.Equal("armed_resident_btn", tip.id);
			top.armedResidentsBtn.transform.position = new Vector3(1f, 2f, 0f);
			TestGame.Frames(1);
			Assert.Equal(new Vector3(1f, 1.98f, 0f), tip.transform.position);
			top.armedResidentsBtn.SetActive(false);
			TestGame.Frames(1);
			Assert.False(GamePinTip.IsOpen("armed_resident_btn"));
			Assert.False(tip.gameObject.activeSelf);

			// The next time the game runs, the tip is back; the toggle takes it away for good.
			Menu();
			Assert.True(GamePinTip.IsOpen("armed_resident_btn"));
			TopOverview.Instance.ShowArmedHumans(true);
			Assert.False(GamePinTip.IsOpen("armed_resident_btn"));
			Menu();
			Assert.False(GamePinTip.IsOpen("armed_resident_btn"));
		}
		finally
		{
			PlayerPrefs.SetInt("pintips.armed_resident_btn", 0);
		}
	}

	// no Steam client: SteamAPI.Init fails, so the Steam manager stays off and, in the Steam
	// build too, the licence check is never passed; the game runs on without quitting, and the stats
	// and achievements stay off: a year gone, a city built, an achievement are not counted.
	[Fact]
	public void SteamStaysOffAndTheGameRunsWithoutIt()
	{
		Start("4321");
		StatsAndAchievements stats = SteamManager.StatsAndAchievements;
		Assert.Same(Object.FindObjectOfType<StatsAndAchievements>(), stats);
		TopOverview.Instance.SpeedFaster();
		SetClock(29, 4, 23.99f);
		TestGame.Frames(5);
		Assert.Equal(2, GameWeather.Instance.yearCounter);
		stats.AddStat(SteamStat.stat_cities_built, 1);
		stats.UnlockAchievement(SteamAchievement.ACH_HOWDY);
		Assert.False(SteamManager.Initialized);
		Assert.False(Engine.QuitRequested);
		Assert.Null(stats.GetStat(SteamStat.stat_years_gone));
		Assert.Null(stats.GetAchievement(SteamAchievement.ACH_HOWDY));
		Assert.All(stats.m_Stats, s => Assert.Equal(0, s.m_value));
		Assert.All(stats.m_Achievements, a => Assert.False(a.m_bAchieved));

		Program.Quit();
		Menu((roots, prefabs) => TestGame.Scene<SteamManager>(roots).IsSteamVersion = true);
		Assert.False(SteamManager.Initialized);
		Assert.False(Engine.QuitRequested);
	}
}
