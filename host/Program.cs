// The start: does the Unity player's part for the game's one scene (its objects and the player loop)
// and what a player does with the main menu's New Game button.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets.Map;
using BehaviorDesigner.Runtime;
using I2.Loc;
using PathologicalGames;
using UnityEngine;

public static class Program
{
	// dotnet run --project host -- SEED FRAMES
	public static int Main(string[] args)
	{
		int seed = Start(args.Length > 0 ? args[0] : null);
		int frames = args.Length > 1 ? int.Parse(args[1]) : 300;
		for (int i = 0; i < frames && !Engine.QuitRequested; i++)
		{
			Engine.RunFrame();
		}
		string summary = Summary(seed);
		Quit();
		Console.WriteLine(summary);
		return 0;
	}

	// The player loads the scene and runs its first frame (the main menu); then the player does what
	// the New Game button ends in: the map's seed in the input field (the game's own pick when none
	// is given) and GUIManager.GenerateNewMap; frames run until the game has started. Returns the seed.
	public static int Start(string seed)
	{
		// The player keeps its data folders beside it (see Application.dataPath).
		if (Environment.GetEnvironmentVariable("GAME_DATA_DIR") == null)
		{
			Environment.SetEnvironmentVariable("GAME_DATA_DIR", Path.Combine(AppContext.BaseDirectory, "GameData"));
		}
		UIInput input = BuildScene();
		Engine.RunFrame();
		if (seed == null)
		{
			ProceduralMap.Instance.GenerateRandomSeed(input);
		}
		else
		{
			input.value = seed;
		}
		GUIManager.Instance.GenerateNewMap(input);
		for (int i = 0; i < 10000 && !GameManager.GameStarted; i++)
		{
			Engine.RunFrame();
		}
		if (!GameManager.GameStarted)
		{
			throw new InvalidOperationException("The game did not start.");
		}
		return int.Parse(input.value);
	}

	// The quit button: Application.Quit, and the last frame that sends OnApplicationQuit.
	public static void Quit()
	{
		GameManager.Instance.QuitGame();
		Engine.RunFrame();
	}

	// The game's own state: the map's cells by biome, the clock, the money and the registries.
	public static string Summary(int seed)
	{
		IEnumerable<string> biomes = ProceduralMap.MapCenters.GroupBy(c => c.biome).OrderBy(g => g.Key).Select(g => g.Key + " " + g.Count());
		GameWeather w = GameWeather.Instance;
		return "Seed " + seed + ": " + ProceduralMap.MapCenters.Length + " cells (" + string.Join(", ", biomes) + ")"
			+ "\nDay " + w.dayCounter + ", month " + w.monthCounter + ", year " + w.yearCounter + ", " + w.hourCounter + ":" + w.minuteCounter.ToString("00") + " (" + GameManager.InGameTimeGone.ToString("0.0")
			+ " s in game), money " + GameManager.Money
			+ "\nBuildings " + WorldEventHandler.Instance.Buildings.Get().Count
			+ ", humans " + WorldEventHandler.Instance.Humans.Get().Count + ", animals " + WorldEventHandler.Instance.Animals.Get().Count
			+ ", units " + WorldEventHandler.Instance.Units.Get().Count;
	}

	// A placeholder for a UI widget or object that the scene holds: a plain object with the component.
	static T Ui<T>(Transform parent, string name) where T : Component
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		return go.AddComponent<T>();
	}

	// A pool of the scene, with the prefabs that are spawned from it by name.
	static void Pool(Transform parent, string name, params GameObject[] prefabs)
	{
		SpawnPool pool = PoolManager.Pools.Create(name, Child(parent, name + "Pool"));
		foreach (GameObject prefab in prefabs)
		{
			PrefabPool prefabPool = new PrefabPool(prefab.transform);
			prefabPool.preloadAmount = 0;
			pool.CreatePrefabPool(prefabPool);
		}
	}

	static GameObject Child(Transform parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		return go;
	}

	// The blank placeholder for a behaviour tree asset that is missing: no tasks, only the variables
	// that the code reads by name.
	static AdvancedBehaviorTree BlankTree(GameObject go, params SharedVariable[] variables)
	{
		ExternalBehaviorTree tree = ScriptableObject.CreateInstance<ExternalBehaviorTree>();
		foreach (SharedVariable variable in variables)
		{
			variable.IsShared = true;
			tree.BehaviorSource.Variables.Add(variable);
		}
		AdvancedBehaviorTree behavior = go.AddComponent<AdvancedBehaviorTree>();
		behavior.ExternalBehavior = tree;
		return behavior;
	}

	// The building tab button prefab: its background and icon sprites and its glow.
	static GameObject BuildingTabItem(Transform prefabs, UIAtlas atlas)
	{
		BuildingTabItemGUI item = Child(prefabs, "BuildingTab").AddComponent<BuildingTabItemGUI>();
		item.backgroundSprite = Ui<UISprite>(item.transform, "SlicedSprite");
		item.backgroundSprite.atlas = atlas;
		item.iconSprite = Ui<UISprite>(item.transform, "Icon");
		item.iconSprite.atlas = atlas;
		item.glowAnimation = Child(item.transform, "Glow");
		item.glowAnimation.SetActive(false);
		return item.gameObject;
	}

	// The settler wagon prefab: the wagon, its axis that the path agent moves, the horses and the
	// driver, as the Wagon code reaches them; the art is not there.
	static GameObject SettlerWagon(Transform prefabs)
	{
		GameObject go = Child(prefabs, "SettlerWagon");
		BlankTree(go, new SharedVector3 { Name = "targetPosition" }, new SharedGameObject { Name = "wagonGameObject" },
			new SharedGameObject { Name = "horse1GameObject" }, new SharedGameObject { Name = "horse2GameObject" },
			new SharedBool { Name = "startPathfinding" }, new SharedTransform { Name = "moveTargetTransform" });
		SettlerWagon wagon = go.AddComponent<SettlerWagon>();
		wagon.entityType = EntityType.SettlerWagon;
		wagon.axisTransform = Child(go.transform, "Axis").transform;
		wagon.axisTransform.gameObject.AddComponent<Seeker>();
		wagon.axisTransform.gameObject.AddComponent<AIPathAgent>();
		wagon.wagonTransform = Child(go.transform, "Wagon").transform;
		wagon.wagonGameObject = wagon.wagonTransform.gameObject;
		wagon.horse1GameObject = Child(go.transform, "Horse1");
		wagon.horse2GameObject = Child(go.transform, "Horse2");
		wagon.humanAnimator = Ui<Animator>(go.transform, "Driver");
		wagon.wagonAnimations = new Animation[0];
		wagon.peopleDropTransform = Child(go.transform, "PeopleDrop").transform;
		return go;
	}

	// The scene: its objects are made inactive, set as the scene file sets them, then switched on
	// in order, so that Awake and OnEnable see their fields as in the player. Prefabs are kept under
	// an object that stays inactive, as assets that are never woken. Returns the map's seed field.
	public static UIInput BuildScene()
	{
		List<GameObject> roots = new List<GameObject>();
		Func<string, GameObject> root = name =>
		{
			GameObject go = new GameObject(name);
			go.SetActive(false);
			roots.Add(go);
			return go;
		};
		Transform prefabs = new GameObject("Prefabs").transform;
		prefabs.gameObject.SetActive(false);

		root("WorldEventHandler").AddComponent<WorldEventHandler>();

		GameManager gm = root("GameManager").AddComponent<GameManager>();
		GameResources gr = gm.gameObject.AddComponent<GameResources>();
		gr.resourceTypes = new ResourceType[0];
		GameBuildings gb = gm.gameObject.AddComponent<GameBuildings>();
		gb.buildingTypes = new BuildingType[0];
		GameCreatures gc = gm.gameObject.AddComponent<GameCreatures>();
		gc.populations = new Population[0];
		gc.humanTypes = new HumanType[0];
		gc.animalTypes = new AnimalType[0];
		gm.gameObject.AddComponent<GameNatures>().natureTypes = new NatureType[0];
		GameUnits gu = gm.gameObject.AddComponent<GameUnits>();
		UnitType wagonType = new UnitType { entityType = EntityType.SettlerWagon };
		wagonType.templates = new GameEntityTypeTemplate[] { new GameEntityTypeTemplate { PrefabPoolName = "Units", Prefab = SettlerWagon(prefabs) } };
		gu.unitTypes = new UnitType[] { wagonType };
		gm.gameObject.AddComponent<AITickManager>();

		GameObject terrainGo = root("Terrain");
		terrainGo.layer = 8;
		TerrainData data = new TerrainData();
		data.heightmapResolution = 513;
		data.size = new Vector3(512f, 600f, 512f);
		SplatPrototype[] splats = new SplatPrototype[8];
		for (int i = 0; i < splats.Length; i++)
		{
			splats[i] = new SplatPrototype();
		}
		data.splatPrototypes = splats;
		Terrain terrain = terrainGo.AddComponent<Terrain>();
		terrain.terrainData = data;
		terrainGo.AddComponent<TerrainCollider>().terrainData = data;
		terrainGo.AddComponent<ReliefTerrain>();

		GameObject level = root("Level");
		ProceduralMap map = level.AddComponent<ProceduralMap>();
		map.terrain = terrain;
		// One entry for every biome that the map paints (a river may cross any of them), plain:
		// no nature, mountains or animals placed; the grassland is where the wagon may start.
		List<Biom> bioms = new List<Biom>();
		foreach (Biome biome in Enum.GetValues(typeof(Biome)))
		{
			bioms.Add(new Biom
			{
				biom = biome,
				textureColor = BiomeProperties.Colors[biome],
				canBeStartPoint = biome == Biome.Grassland,
				splatMaps = new SplatMap[0],
				mountains = new MountainMapEntry[0],
				nature = new NatureMapEntry[0],
				river = new RiverMapEntry[0],
				animals = new AnimalMapEntry[0]
			});
		}
		map.bioms = bioms.ToArray();
		RiverGenerator river = level.AddComponent<RiverGenerator>();
		river.tracksRoot = Child(level.transform, "RiverTracks").transform;
		// One carving pass along the river: a step of 1% of a piece, 8 heightmap cells round.
		river.addDistance = new float[] { 0.01f };
		river.radius = new float[] { 8f };
		river.flowMaterial = new Material((Shader)null);
		TrainTrackGenerator train = level.AddComponent<TrainTrackGenerator>();
		train.tracksRoot = Child(level.transform, "TrainTracks").transform;
		train.terrain = terrain;
		// The track's meshes (art) tell rails from bridges.
		train.railMesh = new Mesh();
		train.tieMesh = new Mesh();
		train.bridgeRailMesh = new Mesh();
		train.bridgeTieMesh = new Mesh();
		MapController mapController = level.AddComponent<MapController>();
		mapController.minimapOverlay = Ui<UITexture>(level.transform, "MinimapOverlay");
		mapController.bigMapOverlay = Ui<UITexture>(level.transform, "BigMapOverlay");
		mapController.transportMapOverlay = Ui<UITexture>(level.transform, "TransportMapOverlay");
		mapController.mapIdLabel = Ui<UILabel>(level.transform, "MapId");
		mapController.cameraRadiuses = new UISprite[] { Ui<UISprite>(mapController.minimapOverlay.transform, "CameraRadius") };
		level.AddComponent<ClusterManager2>();
		LevelController levelController = level.AddComponent<LevelController>();
		GameWeather weather = level.AddComponent<GameWeather>();
		weather.sun = Ui<Light>(level.transform, "Sun");
		weather.rain = Ui<ParticleSystem>(level.transform, "Rain");
		weather.dropletImpacts = Ui<ParticleSystem>(level.transform, "DropletImpacts");
		weather.flurries = Ui<ParticleSystem>(level.transform, "Flurries");
		weather.flurriesFast = Ui<ParticleSystem>(level.transform, "FlurriesFast");

		GameObject cam = root("Main Camera");
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		cam.AddComponent<MadGoat_SSAA.MadGoatSSAA>();
		CameraController cameraController = cam.AddComponent<CameraController>();
		cameraController.target = Child(level.transform, "CameraTarget").transform;
		cameraController.cloudCameraTransform = Child(cam.transform, "CloudCamera").transform;
		cameraController.soundListenerTransform = Child(cam.transform, "SoundListener").transform;
		cameraController.target.gameObject.AddComponent<ClusterCamera>();
		levelController.cameraMover = cameraController.target;
		levelController.cameraController = cameraController;

		// The UI atlas, with the sprites that the run looks up by name.
		UIAtlas atlas = Ui<UIAtlas>(prefabs, "Atlas");
		foreach (string sprite in new string[] { "tab_icon", "tab_paper" })
		{
			atlas.spriteList.Add(new UISpriteData { name = sprite, width = 64, height = 64 });
		}

		GameObject gui = root("GUI");
		Transform ui = gui.transform;
		GUIManager guiManager = gui.AddComponent<GUIManager>();
		// English, before the SettingsManager, whose Awake picks the language.
		guiManager.languageSource = gui.AddComponent<LanguageSource>();
		guiManager.languageSource.mLanguages.Add(new LanguageData { Name = "English", Code = "en" });
		guiManager.levelRoot = Child(ui, "LevelRoot");
		guiManager.uiRoot = gui.AddComponent<UIRoot>();
		guiManager.moneyLabel = Ui<UILabel>(ui, "Money");
		guiManager.moneyLabelFontChanger = guiManager.moneyLabel.gameObject.AddComponent<AtlasFontSizeChanger>();
		guiManager.balanceLabel = Ui<UILabel>(ui, "Balance");
		guiManager.mainMenuRoot = Child(ui, "MainMenu");
		guiManager.ingameGameObject = Child(ui, "Ingame");
		guiManager.loadingScreenGameObject = Child(ui, "LoadingScreen");
		guiManager.loadingDrumSmallRoot = Child(ui, "LoadingDrum");
		guiManager.newPaperRoot = Child(ui, "NewPaper");
		guiManager.resourcePickerGrid = Ui<UIGrid>(Child(ui, "ResourcePicker").transform, "Grid");
		guiManager.resourceSalePickerGrid = Ui<UIGrid>(Child(ui, "ResourceSalePicker").transform, "Grid");
		guiManager.buildingTabsGrid = Ui<UIGrid>(Child(ui, "BuildingTabs").transform, "Grid");
		guiManager.buildingItemsTable = Ui<UITable>(ui, "BuildingItems");
		guiManager.buildingTabGridItem = BuildingTabItem(prefabs, atlas);
		guiManager.buildButtonGlow = Child(ui, "BuildButtonGlow");
		BuildingTab tab = ScriptableObject.CreateInstance<BuildingTab>();
		tab.Icon = "tab_icon";
		tab.PaperSprite = "tab_paper";
		gui.AddComponent<GameBuildingTabs>().buildingTabs = new BuildingTab[] { tab };
		gui.AddComponent<MenuManager>();
		UIInput seedInput = Ui<UIInput>(ui, "SeedInput");
		LoadSaveManager loadSave = gui.AddComponent<LoadSaveManager>();
		loadSave.entriesScrollView = Ui<UIScrollView>(ui, "SaveEntries");
		loadSave.entriesScrollView.verticalScrollBar = Ui<UIScrollBar>(ui, "SaveEntriesBar");
		loadSave.nameInput = Ui<UIInput>(ui, "SaveNameInput");
		SettingsManager settings = gui.AddComponent<SettingsManager>();
		settings.allowedResolutions = new GameResolution[0];
		settings.Keys = new ControlKey[0];
		settings.menuAudioController = Ui<DarkTonic.MasterAudio.PlaylistController>(ui, "MenuPlaylist");
		settings.ingameAudioController = Ui<DarkTonic.MasterAudio.PlaylistController>(ui, "IngamePlaylist");
		settings.audioAmbientBar = Ui<UIScrollBar>(ui, "AudioAmbientBar");
		settings.aaComp = cam.AddComponent<UnityStandardAssets.ImageEffects.Antialiasing>();
		settings.bloomComp = cam.AddComponent<UnityStandardAssets.ImageEffects.Bloom>();
		settings.ambientOcclusionComp = cam.AddComponent<HBAO>();
		settings.referenceAtlas = atlas;
		settings.referenceLSAtlas = Ui<UIAtlas>(prefabs, "ReferenceLSAtlas");
		settings.pixelPerfectObjects = new Transform[0];
		// Before the TopOverview, whose OnEnable adds a pin tip.
		gui.AddComponent<GamePinTip>().bounceCurve = new AnimationCurve();
		TopOverview top = gui.AddComponent<TopOverview>();
		top.armedResidentsBtn = Child(ui, "ArmedResidentsButton");
		top.armedResToggle = Ui<UIToggle>(ui, "ArmedResidentsToggle");
		top.pauseToggle = Ui<UIToggle>(ui, "PauseToggle");
		top.playToggle = Ui<UIToggle>(ui, "PlayToggle");
		top.forwardToggle = Ui<UIToggle>(ui, "ForwardToggle");
		top.fastforwardToggle = Ui<UIToggle>(ui, "FastForwardToggle");
		top.cityNameInput = Ui<UIInput>(ui, "CityNameInput");
		top.res1Label = Ui<UILabel>(ui, "Res1");
		top.res2Label = Ui<UILabel>(ui, "Res2");
		top.res3Label = Ui<UILabel>(ui, "Res3");
		top.res4Label = Ui<UILabel>(ui, "Res4");
		top.res5Label = Ui<UILabel>(ui, "Res5");
		top.res6Label = Ui<UILabel>(ui, "Res6");
		top.res7Label = Ui<UILabel>(ui, "Res7");
		top.res8Label = Ui<UILabel>(ui, "Res8");
		top.res9Label = Ui<UILabel>(ui, "Res9");
		GameMessages messages = gui.AddComponent<GameMessages>();
		messages.messageListScrollView = Ui<UIScrollView>(ui, "MessageList");
		messages.messageListScrollbar = Ui<UIScrollBar>(ui, "MessageListBar");
		messages.messageListGrid = Ui<UIGrid>(ui, "MessageListGrid");
		gui.AddComponent<InputController>();
		TutorialManager tutorial = gui.AddComponent<TutorialManager>();
		tutorial.frame = Child(ui, "TutorialFrame");
		tutorial.cameraMovementPage = Child(ui, "TutorialCameraMovement");
		tutorial.characterMovementPage = Child(ui, "TutorialCharacterMovement");
		tutorial.settlerPage = Child(ui, "TutorialSettler");
		tutorial.buildingsPage = Child(ui, "TutorialBuildings");
		tutorial.transportWagonPage = Child(ui, "TutorialTransportWagon");
		GUIWindows windows = gui.AddComponent<GUIWindows>();
		windows.buildingProfileAnchor = Child(ui, "BuildingProfile");
		windows.profileAnchor = Child(ui, "Profile");
		windows.unitAnchor = Child(ui, "UnitProfile");
		windows.diplomacyAnchor = Child(ui, "Diplomacy");
		windows.cityOverviewToggleComp = Ui<GUIToggle>(ui, "CityOverviewToggle");
		windows.routesToggleComp = Ui<GUIToggle>(ui, "RoutesToggle");
		windows.mapToggleComp = Ui<GUIToggle>(ui, "MapToggle");
		windows.popLevelsToggleComp = Ui<GUIToggle>(ui, "PopulationLevelsToggle");

		PinTip pinTip = Child(prefabs, "PinTip").AddComponent<PinTip>();
		pinTip.textLabel = Ui<UILabel>(pinTip.transform, "Text");
		pinTip.pinSprite = Ui<UISprite>(pinTip.transform, "Pin");

		GameObject pools = root("Pools");
		Pool(pools.transform, "Gui", pinTip.gameObject, Child(prefabs, "MiniSettlerWagonMarker"));
		Pool(pools.transform, "Objects", Child(prefabs, "river_ambient"));
		Pool(pools.transform, "Units");
		PoolManagerLoader loader = pools.AddComponent<PoolManagerLoader>();
		loader.preloadPrefabs = ScriptableObject.CreateInstance<PreloadPrefabs>();
		loader.preloadPrefabs.prefabs = new PreloadPrefab[0];
		loader.tipLabel = Ui<UILabel>(pools.transform, "TipLabel");

		AstarPath astar = root("A*").AddComponent<AstarPath>();
		astar.graphs = new Pathfinding.NavGraph[] { new Pathfinding.NavGraph(), new Pathfinding.NavGraph() };

		foreach (GameObject go in roots)
		{
			go.SetActive(true);
		}
		return seedInput;
	}
}
