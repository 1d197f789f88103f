// The start: does the Unity player's part for the game's one scene (its objects and the player loop)
// and what a player does with the main menu's New Game button.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Assets.Map;
using BehaviorDesigner.Runtime;
using I2.Loc;
using PathologicalGames;
using UnityEngine;

public static partial class Program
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

	// The player loads the scene (with a test's scene data, see BuildScene) and runs its first frame
	// (the main menu); then the player starts a new game (NewGame). Returns the seed.
	public static int Start(string seed, Action<List<GameObject>, Transform> sceneData = null)
	{
		// The player keeps its data folders beside it (see Application.dataPath).
		if (Environment.GetEnvironmentVariable("GAME_DATA_DIR") == null)
		{
			Environment.SetEnvironmentVariable("GAME_DATA_DIR", Path.Combine(AppContext.BaseDirectory, "GameData"));
		}
		BuildScene(sceneData);
		Engine.RunFrame();
		return NewGame(seed);
	}

	// The main menu's New Game, then the map options' button to the map's generation, the seed
	// typed or the random-seed button, and play; frames until the game has started. Returns the seed.
	public static int NewGame(string seed)
	{
		UIInput input = MenuManager.Instance.generateMapRoot.GetComponentInChildren<UIInput>(true);
		// New Game, then the map options' button to the map's generation.
		MenuManager.Instance.NewGame();
		Engine.RunFrame();
		MenuManager.Instance.GenerateMap();
		Engine.RunFrame();
		if (seed == null)
		{
			// The random-seed button, and the preview of its map until the buttons are enabled again.
			GUIManager.Instance.GenerateRandom(input);
			for (int i = 0; i < 10000 && !GUIManager.Instance.playGameBtn.isEnabled; i++)
			{
				Engine.RunFrame();
			}
		}
		else
		{
			input.value = seed;
		}
		// The play button.
		GUIManager.Instance.GenerateNewMap(input);
		RunUntilStarted();
		return int.Parse(input.value);
	}

	// Frames until the game has started (a new map or a loaded save).
	public static void RunUntilStarted()
	{
		for (int i = 0; i < 10000 && !GameManager.GameStarted; i++)
		{
			Engine.RunFrame();
		}
		if (!GameManager.GameStarted)
		{
			throw new InvalidOperationException("The game did not start.");
		}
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

	// As Unity loads a scene object, a prefab, a type or an asset: every serialized field (public or
	// marked SerializeField, below the engine's own classes) that is an array or a list and is not
	// filled is empty, a string is "", an AnimationCurve is a curve; the serializable classes and the
	// assets that it holds are loaded alike.
	public static T Serialized<T>(T o)
	{
		Serialized(o, new HashSet<object>(ReferenceEqualityComparer.Instance));
		return o;
	}

	static void Serialized(object o, HashSet<object> done)
	{
		if (!done.Add(o))
		{
			return;
		}
		foreach (FieldInfo f in SerializedFields(o))
		{
			object value = f.GetValue(o);
			if (value == null)
			{
				if (f.FieldType.IsArray)
				{
					f.SetValue(o, Array.CreateInstance(f.FieldType.GetElementType(), 0));
				}
				else if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>))
				{
					f.SetValue(o, Activator.CreateInstance(f.FieldType));
				}
				else if (f.FieldType == typeof(AnimationCurve))
				{
					f.SetValue(o, new AnimationCurve());
				}
				else if (f.FieldType == typeof(string))
				{
					f.SetValue(o, "");
				}
			}
			else if (value is System.Collections.IList list && (f.FieldType.IsArray || f.FieldType.IsGenericType))
			{
				foreach (object item in list)
				{
					if (Loaded(item))
					{
						Serialized(item, done);
					}
				}
			}
			else if (Loaded(value))
			{
				Serialized(value, done);
			}
		}
	}

	// The fields that Unity serializes on the object: public or marked SerializeField, neither
	// readonly nor NonSerialized, declared below the engine's own classes.
	static IEnumerable<FieldInfo> SerializedFields(object o)
	{
		for (Type type = o.GetType(); type != typeof(object) && type.Namespace != "UnityEngine"; type = type.BaseType)
		{
			foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (!f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)))
				{
					yield return f;
				}
			}
		}
	}

	// What Unity loads with the object that holds it: an asset, or an object of a serializable class
	// (a scene object or component is loaded with its own hierarchy).
	static bool Loaded(object o)
	{
		return o is ScriptableObject || o != null && !(o is UnityEngine.Object) && o.GetType().IsClass && o.GetType().IsSerializable && !(o is string);
	}

	// A placeholder for a UI widget or object that the scene holds: a plain object with the component.
	public static T Ui<T>(Transform parent, string name) where T : Component
	{
		return Child(parent, name).AddComponent<T>();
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

	public static GameObject Child(Transform parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		return go;
	}

	// A behaviour tree on the object, running the tree asset of the root task and the variables. The
	// scene's are blank placeholders for the tree assets that are missing: no tasks, only the
	// variables that the code reads by name.
	public static AdvancedBehaviorTree Tree(GameObject go, BehaviorDesigner.Runtime.Tasks.Task root, params SharedVariable[] variables)
	{
		AdvancedBehaviorTree behavior = go.AddComponent<AdvancedBehaviorTree>();
		behavior.ExternalBehavior = TreeAsset(root, variables);
		return behavior;
	}

	// A behaviour tree asset as the designer draws one: its root task and the tree's variables.
	public static ExternalBehaviorTree TreeAsset(BehaviorDesigner.Runtime.Tasks.Task root, params SharedVariable[] variables)
	{
		ExternalBehaviorTree tree = ScriptableObject.CreateInstance<ExternalBehaviorTree>();
		tree.BehaviorSource.RootTask = root;
		foreach (SharedVariable variable in variables)
		{
			variable.IsShared = true;
			tree.BehaviorSource.Variables.Add(variable);
		}
		return tree;
	}

	// A wooden slot prefab (the pickers' and the trade slots' tile): background, icon, the amount
	// with its slider (and the slider's thumb), the sell and buy buttons and the cargo box, as
	// WoodenSlotItem reaches them.
	static T WoodenSlot<T>(Transform prefabs, string name, UIAtlas atlas) where T : WoodenSlotItem
	{
		GameObject go = Child(prefabs, name);
		T item = go.AddComponent<T>();
		item.bgSprite = Ui<UISprite>(go.transform, "Background");
		item.bgSprite.atlas = atlas;
		item.bgButton = item.bgSprite.gameObject.AddComponent<UIButton>();
		item.IconSprite = Ui<UISprite>(go.transform, "Icon");
		item.IconSprite.atlas = atlas;
		item.AmountSlider = Ui<UISlider>(go.transform, "AmountSlider");
		item.AmountSlider.thumb = Child(item.AmountSlider.transform, "Thumb").transform;
		item.amountBackground = Child(go.transform, "AmountBackground");
		item.amountLabel = Ui<UILabel>(go.transform, "Amount");
		item.sellBuyGroup = Child(go.transform, "SellBuy");
		item.cargoBox = Child(go.transform, "CargoBox");
		item.curtain = Child(go.transform, "Curtain");
		return item;
	}

	// A human's portrait (a party leader's in the diplomacy and request windows): head, hair, hat.
	static ProfileGenerator Profile(Transform parent)
	{
		ProfileGenerator profile = Child(parent, "Profile").AddComponent<ProfileGenerator>();
		profile.headobject = Ui<UITexture>(profile.transform, "Head");
		profile.hairobject = Ui<UITexture>(profile.transform, "Hair");
		profile.hatobject = Ui<UITexture>(profile.transform, "Hat");
		return profile;
	}

	// The settings screen under the menu's settings panel: the back buttons, the four tabs with their
	// toggles and panels, the video labels, the audio, controls and gameplay sliders and toggles, and
	// the accept buttons and restart notice (shut). The controls' sliders and toggles call the
	// settings' methods as the scene wires them.
	static void SettingsScreen(SettingsManager settings, MenuManager menu)
	{
		Transform root = menu.settingsRoot.transform;
		menu.settingsManager = settings;
		menu.settingsBackBtn = Child(root, "Back");
		menu.settingsEscBackBtn = Child(root, "EscBack");
		settings.darkBackground = menu.darkBackground;
		settings.settingsVideoToggleComp = Ui<UIToggle>(root, "VideoTab");
		settings.settingsAudioToggleComp = Ui<UIToggle>(root, "AudioTab");
		settings.settingsGameplayToggleComp = Ui<UIToggle>(root, "GameplayTab");
		settings.settingsControlsToggleComp = Ui<UIToggle>(root, "ControlsTab");
		Transform video = (settings.settingsVideoRoot = Child(root, "Video")).transform;
		Transform audio = (settings.settingsAudioRoot = Child(root, "Audio")).transform;
		Transform gameplay = (settings.settingsGameplayRoot = Child(root, "Gameplay")).transform;
		Transform controls = (settings.settingsControlsRoot = Child(root, "Controls")).transform;
		// The tabs' panels are shut until a tab is opened.
		video.gameObject.SetActive(false);
		audio.gameObject.SetActive(false);
		gameplay.gameObject.SetActive(false);
		controls.gameObject.SetActive(false);
		settings.resolutionLabel = Ui<UILabel>(video, "Resolution");
		settings.modeLabel = Ui<UILabel>(video, "Mode");
		settings.vsyncLabel = Ui<UILabel>(video, "Vsync");
		settings.shadowQualityLabel = Ui<UILabel>(video, "Shadows");
		settings.antiAliasingLabel = Ui<UILabel>(video, "AntiAliasing");
		settings.ambientOcclusionLabel = Ui<UILabel>(video, "AmbientOcclusion");
		settings.bloomLabel = Ui<UILabel>(video, "Bloom");
		settings.settingsVideoAcceptRoot = Child(video, "Accept");
		settings.settingsRestartRoot = Child(root, "RestartNotice");
		settings.settingsRestartRoot.SetActive(false);
		settings.audioTotalBar = Ui<UIScrollBar>(audio, "Total");
		settings.audioMenuBar = Ui<UIScrollBar>(audio, "Menu");
		settings.audioMusicBar = Ui<UIScrollBar>(audio, "Music");
		settings.audioIngameMusicBar = Ui<UIScrollBar>(audio, "IngameMusic");
		settings.audioFXBar = Ui<UIScrollBar>(audio, "FX");
		settings.languageLabel = Ui<UILabel>(gameplay, "Language");
		settings.quickSaveLabel = Ui<UILabel>(gameplay, "QuickSave");
		settings.gameplayDisableCloudsToggle = Ui<UIToggle>(gameplay, "DisableClouds");
		settings.gameplayAttackPauseToggle = Ui<UIToggle>(gameplay, "AttackPause");
		settings.gameplayHideFootpathsToggle = Ui<UIToggle>(gameplay, "HideFootpaths");
		settings.difficultyLabel = Ui<UILabel>(gameplay, "Difficulty");
		settings.aggrAnimalsToggle = Ui<UIToggle>(gameplay, "AggressiveAnimals");
		settings.banditsToggle = Ui<UIToggle>(gameplay, "Bandits");
		settings.wildBreedToggle = Ui<UIToggle>(gameplay, "WildBreed");
		settings.settingsGameplayAcceptRoot = Child(gameplay, "Accept");
		settings.settingsControlsScrollbar = Ui<UIScrollBar>(controls, "KeysBar");
		settings.settingsControlsGrid = Ui<UIGrid>(controls, "Keys");
		settings.controlsKeyboardMove = Ui<UIScrollBar>(controls, "KeyboardMove");
		EventDelegate.Add(settings.controlsKeyboardMove.onChange, settings.OnValueMovementKeyboard);
		settings.controlsKeyboardRotate = Ui<UIScrollBar>(controls, "KeyboardRotate");
		EventDelegate.Add(settings.controlsKeyboardRotate.onChange, settings.OnValueRotationKeyboard);
		settings.controlsMouseMove = Ui<UIScrollBar>(controls, "MouseMove");
		EventDelegate.Add(settings.controlsMouseMove.onChange, settings.OnValueMovementMouse);
		settings.controlsEdgeMove = Ui<UIScrollBar>(controls, "EdgeMove");
		EventDelegate.Add(settings.controlsEdgeMove.onChange, settings.OnValueMovementEdge);
		settings.controlsAllowRightClickToggle = Toggle(controls, settings, "ToggleAllowDragDropMove");
		settings.controlsEdgeScrollToggle = Toggle(controls, settings, "ToggleEdgeScroll");
		settings.controls45DegreeScrollToggle = Toggle(controls, settings, "Toggle45DegreeRotation");
	}

	// A toggle, named after its method, whose change calls the screen's method with the toggle.
	static UIToggle Toggle(Transform parent, MonoBehaviour screen, string method)
	{
		UIToggle toggle = Ui<UIToggle>(parent, method);
		EventDelegate call = new EventDelegate();
		call.Set(screen, method);
		call.parameters[0].obj = toggle;
		toggle.onChange.Add(call);
		return toggle;
	}

	// A warning icon's prefab: the warning with its icon, on the UI's layer.
	static GameObject Warning<T>(Transform prefabs, string name) where T : WarningItem
	{
		T warning = Child(prefabs, name).AddComponent<T>();
		warning.icon = Ui<UISprite>(warning.transform, "Icon");
		warning.gameObject.layer = warning.icon.gameObject.layer = LayerMask.NameToLayer("UI");
		return warning.gameObject;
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

	// The settler wagon prefab: a wagon that drops its people where it founds a town.
	static GameObject SettlerWagon(Transform prefabs)
	{
		SettlerWagon wagon = WagonPrefab<SettlerWagon>(prefabs, "SettlerWagon", EntityType.SettlerWagon);
		wagon.peopleDropTransform = Child(wagon.transform, "PeopleDrop").transform;
		return wagon.transform.parent.gameObject;
	}

	// The fire station's wagon: a wagon with its hose and the hose's water (a particle system).
	static GameObject FireWagon(Transform prefabs)
	{
		FireWagon wagon = WagonPrefab<FireWagon>(prefabs, "FireWagon", EntityType.FireWagon);
		wagon.hose = Child(wagon.wagonTransform, "Hose").transform;
		wagon.hoseParticle = Ui<ParticleSystem>(wagon.hose, "Water");
		return wagon.transform.parent.gameObject;
	}

	// A wagon's unit type: its name and its prefab in the units' pool.
	static UnitType WagonType(EntityType entityType, string name, GameObject prefab)
	{
		UnitType type = new UnitType { entityType = entityType, nameLocFile = ScriptableObject.CreateInstance<GameLocalisation>() };
		type.nameLocFile.I18n = "units/" + name;
		type.templates = new GameEntityTypeTemplate[] { new GameEntityTypeTemplate { PrefabPoolName = "Units", Prefab = prefab } };
		return type;
	}

	// A wagon prefab (the pooled object, the wagon's parent): its axis, which the path agent moves,
	// holds the wagon with its tree (blank) with the wagon's variables and those given, its body, the
	// horses and the driver, as the Wagon code reaches them; the art is not there.
	public static T WagonPrefab<T>(Transform prefabs, string name, EntityType entityType, params SharedVariable[] variables) where T : Wagon
	{
		GameObject go = Child(Child(prefabs, name).transform, "Axis");
		Tree(go, null, new SharedVariable[] { new SharedVector3 { Name = "targetPosition" }, new SharedGameObject { Name = "wagonGameObject" },
			new SharedGameObject { Name = "horse1GameObject" }, new SharedGameObject { Name = "horse2GameObject" },
			new SharedBool { Name = "startPathfinding" }, new SharedTransform { Name = "moveTargetTransform" } }.Concat(variables).ToArray());
		T wagon = go.AddComponent<T>();
		wagon.entityType = entityType;
		wagon.selectCircle = Child(go.transform, "SelectCircle");
		wagon.axisTransform = go.transform;
		go.AddComponent<Seeker>();
		go.AddComponent<AIPathAgent>();
		wagon.wagonTransform = Child(go.transform, "Wagon").transform;
		wagon.wagonGameObject = wagon.wagonTransform.gameObject;
		wagon.horse1GameObject = Child(go.transform, "Horse1");
		wagon.horse2GameObject = Child(go.transform, "Horse2");
		wagon.humanAnimator = Ui<Animator>(go.transform, "Driver");
		return wagon;
	}

	// The hall that the settler wagon founds and its ghost that the settle button shows, each with
	// the territory's border tool; the art is not there.
	static BuildingType HallType(Transform prefabs, Population population)
	{
		Hall hall = Child(prefabs, "Hall").AddComponent<Hall>();
		hall.entityType = EntityType.Hall;
		hall.borderTool = hall.gameObject.AddComponent<BorderTool>();
		// Four storage places, on which the hall panel's trade slots sit (HallUI's storagePositions).
		hall.slotPositions = new StorageSlotPosition[4];
		hall.workStorageSlots = hall.slotPositions.Length;
		for (int i = 0; i < hall.slotPositions.Length; i++)
		{
			hall.slotPositions[i] = new StorageSlotPosition { positionTransform = Child(hall.transform, "Slot" + i).transform, slotType = SlotType.ForStorage, showStorage = false };
		}
		// Where traders wait (HallGetTraderPosition); the hall's tree (traders, newcomers, trades
		// ...), blank.
		hall.traderPosition = Child(hall.transform, "TraderPosition").transform;
		Tree(hall.gameObject, null);
		hall.hourClockHand = Child(hall.transform, "HourHand").transform;
		hall.minuteClockHand = Child(hall.transform, "MinuteHand").transform;
		hall.wagonSpawn = Child(hall.transform, "WagonSpawn").transform;
		hall.doorPosition = Child(hall.transform, "Door").transform;
		BuildingArea(hall.transform, new Vector3(8f, 1f, 8f));
		GhostHall ghost = Child(prefabs, "GhostHall").AddComponent<GhostHall>();
		ghost.entityType = EntityType.Hall;
		ghost.gameObject.AddComponent<BoxCollider>().size = new Vector3(8f, 1f, 8f);
		ghost.borderTool = ghost.gameObject.AddComponent<BorderTool>();
		BuildingType type = new BuildingType { entityType = EntityType.Hall, buildTicks = 1, requiredPopulation = new BuildingPopulation { population = population } };
		// Its goods are the town's stock, never cleared as build-up leftovers when its places are full.
		type.buildUpResLeftCheck = false;
		// Its name and pictures, which its profile shows.
		type.titleLocFile = ScriptableObject.CreateInstance<GameLocalisation>();
		type.titleLocFile.I18n = "buildings/hall";
		type.spritePictureFile = type.spriteIconSmallFile = ScriptableObject.CreateInstance<GameSprite>();
		type.templates = new GameEntityTypeTemplate[] { new BuildingTemplate { PrefabPoolName = "Buildings", Prefab = hall.gameObject, GhostPrefabPoolName = "Ghosts", GhostPrefab = ghost.gameObject, showInBuildMenu = false } };
		return type;
	}

	// A building's area (its collider, of the given size) and the stripes that show it; on a
	// building, the place warning over it too (its background and stripes, which selecting the
	// building and a blocked placement light).
	public static BuildingAreaResizer BuildingArea(Transform building, Vector3 size)
	{
		BuildingAreaResizer area = Ui<BuildingAreaResizer>(building, "BuildingArea");
		area.buildingAreaCollider = area.gameObject.AddComponent<BoxCollider>();
		area.buildingAreaCollider.size = size;
		area.stripeTransform = Child(area.transform, "Stripes").transform;
		Building b = building.GetComponent<Building>();
		if (b != null)
		{
			b.placeWarningBgRenderer = Ui<MeshRenderer>(building, "PlaceWarningBg");
			b.placeWarningBgRenderer.sharedMaterial = new Material((Shader)null);
			b.placeWarningStripesRenderer = Ui<MeshRenderer>(building, "PlaceWarningStripes");
			b.placeWarningStripesRenderer.sharedMaterial = new Material((Shader)null);
		}
		return area;
	}

	// The dust over a demolished building: a particle system that the smoke shapes to the building.
	static GameObject DestroySmoke(Transform prefabs)
	{
		GameObject go = Child(prefabs, "BuildingDestroySmoke");
		go.AddComponent<ParticleSystem>();
		go.AddComponent<BuildingDestroySmoke>();
		return go;
	}

	// A campfire's prefab: the campfire (T) on the ground objects' layer, its cut in the walkable
	// ground, its fire and its sitting place; the art is not there.
	public static T Campfire<T>(Transform prefabs, string name, EntityType entityType) where T : Campfire
	{
		GameObject go = Child(prefabs, name);
		T camp = go.AddComponent<T>();
		camp.entityType = entityType;
		camp.cut = go.AddComponent<NMeshCut>();
		camp.fireLight = Child(go.transform, "FireLight");
		go.layer = 28;
		go.AddComponent<SphereCollider>().radius = 1f;
		OccupiePosition place = new OccupiePosition { type = OccupiedType.Chilling, PositionTransform = Child(go.transform, "Place").transform };
		place.PositionTransform.localPosition = new Vector3(2f, 0f, 0f);
		camp.occupiePositions = new OccupiePosition[] { place };
		return camp;
	}

	// What the settlers, bandits and tribes leave in the world, spawned from the Objects pool by
	// name: the campfire that a settler makes, the droppings (their tint fades), a drowned one's
	// splash, the skeleton of one struck by lightning, the foliage of a trampled bush, the thrown
	// torch and bottle and their impact; the art is not there.
	static GameObject[] WorldObjects(Transform prefabs)
	{
		Crap crap = Ui<Crap>(prefabs, "Crap");
		crap.gameObject.AddComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null);
		crap.GetComponent<MeshRenderer>().sharedMaterial.SetColor("_TintColor", Color.white);
		return new GameObject[] { Campfire<Campfire>(prefabs, "Campfire2", EntityType.Campfire).gameObject, crap.gameObject, Child(prefabs, "WaterSplash"),
			Child(prefabs, "skeleton"), Child(prefabs, "foliageonground"), Ui<ThrownTorch>(prefabs, "ThrownTorch").gameObject,
			Ui<ThrownBottle>(prefabs, "ThrownBottle").gameObject, Child(prefabs, "bottle_impact") };
	}

	// The undertaker's cart: its axis (which the settler who pulls it takes along) with the place
	// where he stands, the cart on it with its loads (a coffin, a body: hidden) and their animations,
	// and its cut in the paths; the art is not there.
	static GameObject Cart(Transform prefabs)
	{
		Cart cart = Child(prefabs, "Cart").AddComponent<Cart>();
		cart.cut = cart.gameObject.AddComponent<NMeshCut>();
		cart.axisTransform = Child(cart.transform, "Axis").transform;
		cart.cartAnimationAxis = cart.axisTransform.gameObject.AddComponent<Animation>();
		cart.connectSpot = Child(cart.axisTransform, "ConnectSpot").transform;
		cart.wagonTransform = Child(cart.axisTransform, "Wagon").transform;
		cart.cartAnimationWagon = cart.wagonTransform.gameObject.AddComponent<Animation>();
		cart.coffin = Child(cart.wagonTransform, "Coffin");
		cart.coffin.SetActive(false);
		cart.deadBody = Child(cart.wagonTransform, "DeadBody");
		cart.deadBody.SetActive(false);
		return cart.gameObject;
	}

	// A piece of a territory's border line: a track piece that the border tool colours.
	static GameObject BorderLine(Transform prefabs)
	{
		GameObject go = Child(prefabs, "BorderLine");
		go.AddComponent<ZenFulcrum.Track.Track>();
		go.AddComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null);
		return go;
	}

	// The settlers that founding a hall brings: the pioneers (their name's key, unlocked at the
	// start, with the attributes that a human's life reads) and one laborer type with its template;
	// the human prefab holds the parts that the Human code reaches, the art is not there.
	static void Settlers(GameCreatures gc, Transform prefabs)
	{
		Population pioneers = ScriptableObject.CreateInstance<Population>();
		pioneers.type = PopulationType.Pioneer;
		pioneers.i18nId = "population/pioneer";
		pioneers.i18nPluralId = "population/pioneer_pl";
		pioneers.unlockAtStart = true;
		pioneers.attributes = new GameAttribute[]
		{
			new GameAttribute { key = "health", startValue = 1f },
			new GameAttribute { key = "mood", startValue = 1f },
			new GameAttribute { key = "hunger", startValue = 1f, substractTick = true },
			new GameAttribute { key = "thirst", startValue = 1f, substractTick = true },
			new GameAttribute { key = "religion", startValue = 1f },
			new GameAttribute { key = "con" }
		};
		gc.populations = new Population[] { pioneers };

		GameObject go = Child(prefabs, "Human");
		Human human = go.AddComponent<Human>();
		go.AddComponent<Seeker>();
		go.AddComponent<AIPathAgent>();
		go.AddComponent<Animator>();
		human.selectCircle = Child(go.transform, "SelectCircle");
		human.shineParticle = Child(go.transform, "Shine");
		human.coltGO = Child(go.transform, "Colt");
		human.rifleGO = Child(go.transform, "Rifle");
		human.lawmanCircle = Child(go.transform, "LawmanCircle");
		human.gunslingerCircle = Child(go.transform, "GunslingerCircle");
		human.banditCircle = Child(go.transform, "BanditCircle");
		human.hatBone = Child(go.transform, "Hat").transform;
		human.spineItemBone = Child(go.transform, "Spine").transform;
		// The hands (their fists are set when a human dies or fights).
		human.rightHandBone = Child(go.transform, "RightHand").transform;
		human.leftHandBone = Child(go.transform, "LeftHand").transform;
		human.flies = Child(go.transform, "Flies");
		CreatureTrigger trigger = Child(go.transform, "Trigger").AddComponent<CreatureTrigger>();
		trigger.creature = human;
		trigger.gameObject.AddComponent<SphereCollider>().isTrigger = true;
		HumanTemplate template = new HumanTemplate { PrefabPoolName = "Humans", Prefab = go, materials = new Material[] { new Material((Shader)null) } };
		gc.humanTemplates = new HumanTemplate[] { template };
		HumanType laborer = new HumanType { entityType = EntityType.Laborer, jobType = JobType.Laborer, population = pioneers, spawnAtStart = 3, spawnAfterStart = 1 };
		laborer.templates = new GameEntityTypeTemplate[] { template };
		gc.humanTypes = new HumanType[] { laborer };
		gc.humanNameList = ScriptableObject.CreateInstance<HumanNameList>();
		gc.humanNameList.maleNames = new HumanName[] { new HumanName("Jim", "Miller") };
		gc.humanNameList.femaleNames = new HumanName[] { new HumanName("Ann", "Miller") };
	}

	// A crop field's tile: its border models and the five growth models of each crop (shut); the
	// art is not there.
	static GameObject CropTile(Transform prefabs)
	{
		CropFieldTile tile = Child(prefabs, "CropTile").AddComponent<CropFieldTile>();
		tile.tileTop = Child(tile.transform, "Top");
		tile.tileTopLeft = Child(tile.transform, "TopLeft");
		tile.tileTopRight = Child(tile.transform, "TopRight");
		tile.tileBottom = Child(tile.transform, "Bottom");
		tile.tileBottomLeft = Child(tile.transform, "BottomLeft");
		tile.tileBottomRight = Child(tile.transform, "BottomRight");
		tile.tileLeft = Child(tile.transform, "Left");
		tile.tileRight = Child(tile.transform, "Right");
		tile.tileMiddle = Child(tile.transform, "Middle");
		// One map for each crop but None.
		tile.cropLevels = new CropTileMap[Enum.GetValues(typeof(CropType)).Length - 1];
		for (int c = 0; c < tile.cropLevels.Length; c++)
		{
			tile.cropLevels[c] = new CropTileMap { cropLevel = new Transform[5] };
			for (int l = 0; l < 5; l++)
			{
				tile.cropLevels[c].cropLevel[l] = Child(tile.transform, (CropType)(c + 1) + "" + (l + 1)).transform;
				tile.cropLevels[c].cropLevel[l].gameObject.SetActive(false);
			}
		}
		return tile.gameObject;
	}

	// The icons over the mountains' mines, one for each mine type, named after it ("CoalSpawn" ...),
	// with the tooltip of the mine that it stands over.
	static GameObject[] MineIcons(Transform prefabs)
	{
		return Enum.GetValues(typeof(MineType)).Cast<MineType>().Where(t => t != MineType.None).Select(t => Ui<MineIconTooltip>(prefabs, t + "Spawn").gameObject).ToArray();
	}

	// The human's tree (the pool's TreeHuman), blank, with the variables that the Human code reads.
	static GameObject HumanTree(Transform prefabs)
	{
		GameObject go = Child(prefabs, "TreeHuman");
		Tree(go, null, new SharedObject { Name = "human" }, new SharedBool { Name = "isPlayerControlled" },
			new SharedVector3 { Name = "targetPositionPC" }, new SharedFloat { Name = "attackCooldown" });
		return go;
	}

	// The scene: its objects are made inactive, set as the scene file sets them, then switched on
	// in order, so that Awake and OnEnable see their fields as in the player. Prefabs are kept under
	// an object that stays inactive, as assets that are never woken. sceneData, null in the player,
	// is a test's scene data (types, prefabs), given the scene's root objects and the prefab root
	// before they are switched on.
	public static void BuildScene(Action<List<GameObject>, Transform> sceneData = null)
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

		// The Steam manager with its stats and achievements (no Steam client: the non-Steam build).
		GameObject steam = root("SteamManager");
		steam.AddComponent<SteamManager>();
		steam.AddComponent<StatsAndAchievements>();

		// The reporters: the machine's specs once, and bug reports from the report window and from
		// every error logged (sent where GAME_WEB_SERVER points: this machine unless set).
		GameObject reports = root("Reports");
		reports.AddComponent<SpecReporter>();
		BugReporter bugReporter = reports.AddComponent<BugReporter>();
		bugReporter.reporterUIRoot = Child(reports.transform, "ReportWindow");
		bugReporter.reporterUIRoot.SetActive(false);
		bugReporter.titleInput = Ui<UIInput>(bugReporter.reporterUIRoot.transform, "Title");
		bugReporter.emailInput = Ui<UIInput>(bugReporter.reporterUIRoot.transform, "Email");
		bugReporter.reportInput = Ui<UIInput>(bugReporter.reporterUIRoot.transform, "Report");

		GameManager gm = root("GameManager").AddComponent<GameManager>();
		// The save format's version: saves written now carry every field that LoadAll reads (its
		// highest gate is 56).
		gm.version = 57;
		gm.gameObject.AddComponent<GameResources>();
		// A hall's territory: the border points of its first size; every hall's border is blue.
		gm.territorySizes = new int[] { 40 };
		// What lowers or raises a settler's mood besides its attributes, plain: nothing.
		gm.dCrimeMoodMalus = new DifficultyFloat(); gm.dHomelessMoodMalus = new DifficultyFloat(); gm.dChurchMoodMalus = new DifficultyFloat();
		gm.dDiseaseMoodMalus = new DifficultyFloat(); gm.hungerMoodMalus = new DifficultyFloat(); gm.dInjuredMoodMalus = new DifficultyFloat();
		gm.dNoMalusMoodBonus = new DifficultyFloat();
		// The diseases that every settler's day asks about, plain: nobody catches them by chance.
		gm.humanDiseases = new HumanDisease[] { new HumanDisease { type = HumanDiseaseType.Flu }, new HumanDisease { type = HumanDiseaseType.Cholera } };
		GameBuildings gb = gm.gameObject.AddComponent<GameBuildings>();
		gb.cityNameList = ScriptableObject.CreateInstance<CityNameList>();
		// A name for each town that the wagons may found (GenerateCityName looks for an unused one).
		gb.cityNameList.cityNames = new CityName[] { new CityName("Dry Creek"), new CityName("Red Rock") };
		GameCreatures gc = gm.gameObject.AddComponent<GameCreatures>();
		Settlers(gc, prefabs);
		// The attributes that the game knows by key (those a save's settlers carry): the pioneers'.
		gm.gameAttributes = gc.populations[0].attributes;
		gb.buildingTypes = new BuildingType[] { HallType(prefabs, gc.populations[0]) };
		gm.gameObject.AddComponent<GameNatures>();
		GameUnits gu = gm.gameObject.AddComponent<GameUnits>();
		// The settler wagon, the trader that the hall's tree sends and the fire station's wagon (the
		// last two spawned from the units' pool by name).
		GameObject trader = WagonPrefab<TraderWagon>(prefabs, "Trader", EntityType.TraderWagon).transform.parent.gameObject;
		GameObject fireWagon = FireWagon(prefabs);
		gu.unitTypes = new UnitType[] { WagonType(EntityType.SettlerWagon, "settlerwagon", SettlerWagon(prefabs)), WagonType(EntityType.TraderWagon, "trader", trader),
			WagonType(EntityType.FireWagon, "firewagon", fireWagon) };
		gm.gameObject.AddComponent<AITickManager>();
		// The ghost of a building being placed (the hall's, when a settler wagon settles).
		gm.gameObject.AddComponent<PlaceHelper>();
		// The delete tool: the building under the pointer, removed on a click.
		gm.gameObject.AddComponent<DeleteChooser>();
		// A demolished building sinks from the ground (y 10) for two seconds, then is removed.
		gm.buildingDestroyYCurve = new AnimationCurve(new Keyframe(0f, 10f), new Keyframe(2f, 6f));
		// The entity lists that WorldEventHandler's values read (nature, train stations ...).
		gm.gameObject.AddComponent<EventMethods>();
		gm.gameObject.AddComponent<GameContracts>();
		// The transports between buildings and the goods lying on the ground.
		gm.gameObject.AddComponent<GameTransports>();
		gm.gameObject.AddComponent<GroundResources>();
		// The rival gangs and tribes, spawned by their events (game data: none in the plain game),
		// and the world's objects by type (their camps).
		GameParties parties = gm.gameObject.AddComponent<GameParties>();
		parties.partyNamesList = ScriptableObject.CreateInstance<PartyNameList>();
		gm.gameObject.AddComponent<GameObjects>();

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
				canBeStartPoint = biome == Biome.Grassland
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
		// The map's pictures: the minimap, the big map and the transport map.
		map.ingameTexture = Ui<UITexture>(level.transform, "Minimap");
		map.bigMapTexture = Ui<UITexture>(level.transform, "BigMap");
		map.transportMapTexture = Ui<UITexture>(level.transform, "TransportMap");
		MapController mapController = level.AddComponent<MapController>();
		mapController.minimapOverlay = Ui<UITexture>(level.transform, "MinimapOverlay");
		mapController.bigMapOverlay = Ui<UITexture>(level.transform, "BigMapOverlay");
		mapController.transportMapOverlay = Ui<UITexture>(level.transform, "TransportMapOverlay");
		mapController.mapIdLabel = Ui<UILabel>(level.transform, "MapId");
		mapController.cameraRadiuses = new UISprite[] { Ui<UISprite>(mapController.minimapOverlay.transform, "CameraRadius") };
		level.AddComponent<ClusterManager2>();
		// The footpaths' plane over the terrain (its art, the shader's mask, left blank).
		DirtPainter dirt = Child(level.transform, "DirtPainter").AddComponent<DirtPainter>();
		dirt.gameObject.AddComponent<MeshFilter>();
		dirt.dirtRenderer = dirt.gameObject.AddComponent<MeshRenderer>();
		dirt.rotTrans = Child(level.transform, "DirtRotation").transform;
		LevelController levelController = level.AddComponent<LevelController>();
		GameWeather weather = level.AddComponent<GameWeather>();
		weather.sun = Ui<Light>(level.transform, "Sun");
		weather.rain = Ui<ParticleSystem>(level.transform, "Rain");
		weather.dropletImpacts = Ui<ParticleSystem>(level.transform, "DropletImpacts");
		weather.flurries = Ui<ParticleSystem>(level.transform, "Flurries");
		weather.flurriesFast = Ui<ParticleSystem>(level.transform, "FlurriesFast");
		// The strikes' bolt (its art not there: a blank placeholder).
		level.AddComponent<LightningController>().lightningPrefab = Child(prefabs, "Lightning");
		// The weather's and the night's ambient sounds.
		level.AddComponent<WorldAmbient>();

		GameObject cam = root("Main Camera");
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		cam.AddComponent<MadGoat_SSAA.MadGoatSSAA>();
		CameraController cameraController = cam.AddComponent<CameraController>();
		cameraController.target = Child(level.transform, "CameraTarget").transform;
		// The camera hangs under the target that the controller moves: its local position is the zoom.
		cam.transform.parent = cameraController.target;
		cameraController.cloudCameraTransform = Child(cam.transform, "CloudCamera").transform;
		cameraController.soundListenerTransform = Child(cam.transform, "SoundListener").transform;
		cameraController.iconCameraTransform = Child(cam.transform, "IconCamera").transform;
		// The sky camera, for which the building areas' lines are drawn (SkyCam).
		Child(cam.transform, "SkyCamera").AddComponent<Camera>().gameObject.AddComponent<SkyCam>();
		cameraController.target.gameObject.AddComponent<ClusterCamera>();
		// The target turns the camera round it (the RotateCamera event and the rotate keys).
		cameraController.target.gameObject.AddComponent<CameraMover>();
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
		guiManager.tipLabel = Ui<UILabel>(guiManager.loadingScreenGameObject.transform, "Tip");
		guiManager.loadingBackgrounds = new GameObject[] { Child(guiManager.loadingScreenGameObject.transform, "Background") };
		guiManager.loadingDrumSmallRoot = Child(ui, "LoadingDrum");
		guiManager.newPaperRoot = Child(ui, "NewPaper");
		guiManager.resourcePickerGrid = Ui<UIGrid>(Child(ui, "ResourcePicker").transform, "Grid");
		guiManager.resourceSalePickerGrid = Ui<UIGrid>(Child(ui, "ResourceSalePicker").transform, "Grid");
		// The pickers' windows, shut until a slot opens one, and the slot prefabs they fill with goods.
		guiManager.resourcePickerGameobject = guiManager.resourcePickerGrid.transform.parent.gameObject;
		guiManager.resourcePickerGameobject.SetActive(false);
		guiManager.resourcePickerBackground = Ui<UISprite>(guiManager.resourcePickerGameobject.transform, "Background");
		guiManager.resourceSalePickerGameobject = guiManager.resourceSalePickerGrid.transform.parent.gameObject;
		guiManager.resourceSalePickerGameobject.SetActive(false);
		guiManager.resourceSalePickerBackground = Ui<UISprite>(guiManager.resourceSalePickerGameobject.transform, "Background");
		guiManager.woodenSlotPrefab = WoodenSlot<WoodenSlotItem>(prefabs, "WoodenSlot", atlas).gameObject;
		// The build menu's items glow through it when their building is new.
		Child(guiManager.woodenSlotPrefab.transform, "particle_newbuilding");
		SalePickerItem salePickerItem = WoodenSlot<SalePickerItem>(prefabs, "WoodenSaleSlot", atlas);
		salePickerItem.saleAmount = Ui<UILabel>(salePickerItem.transform, "SaleAmount");
		guiManager.woodenSaleSlotPrefab = salePickerItem.gameObject;
		guiManager.buildingTabsGrid = Ui<UIGrid>(Child(ui, "BuildingTabs").transform, "Grid");
		guiManager.buildingItemsTable = Ui<UITable>(ui, "BuildingItems");
		guiManager.buildingTabGridItem = BuildingTabItem(prefabs, atlas);
		guiManager.buildButtonGlow = Child(ui, "BuildButtonGlow");
		BuildingTab tab = ScriptableObject.CreateInstance<BuildingTab>();
		tab.Icon = "tab_icon";
		tab.PaperSprite = "tab_paper";
		gui.AddComponent<GameBuildingTabs>().buildingTabs = new BuildingTab[] { tab };
		MenuManager menu = gui.AddComponent<MenuManager>();
		// The menu's root and its panels: the main panel with the main menu's and the pause menu's
		// labels, the background, settings, map options, map generation, loading, the quit question.
		menu.mainRoot = guiManager.mainMenuRoot;
		menu.mainMenuRoot = Child(menu.mainRoot.transform, "Main");
		menu.mainMenuLabelsRoot = Child(menu.mainRoot.transform, "MainLabels");
		menu.mainEscMenuLabelsRoot = Child(menu.mainRoot.transform, "EscLabels");
		menu.darkBackground = Child(menu.mainRoot.transform, "DarkBackground");
		menu.settingsRoot = Child(menu.mainRoot.transform, "Settings");
		// The map options (shut until New Game): the difficulty and the toggles, which call the menu's
		// methods; the map's generation (shut): the seed field, the preview and its buttons.
		menu.mapOptionsRoot = Child(menu.mainRoot.transform, "MapOptions");
		menu.mapOptionsRoot.SetActive(false);
		menu.difficultyLabel = Ui<UILabel>(menu.mapOptionsRoot.transform, "Difficulty");
		menu.aggrAnimalsToggle = Toggle(menu.mapOptionsRoot.transform, menu, "ToggleAggrAnimals");
		menu.banditsToggle = Toggle(menu.mapOptionsRoot.transform, menu, "ToggleBandits");
		menu.indiansToggle = Toggle(menu.mapOptionsRoot.transform, menu, "ToggleIndians");
		menu.wildBreedToggle = Toggle(menu.mapOptionsRoot.transform, menu, "ToggleWildBreed");
		menu.generateMapRoot = Child(menu.mainRoot.transform, "GenerateMap");
		menu.generateMapRoot.SetActive(false);
		Ui<UIInput>(menu.generateMapRoot.transform, "SeedInput");
		guiManager.generateRandomMapBtn = Ui<UIButton>(menu.generateMapRoot.transform, "RandomSeed");
		guiManager.playGameBtn = Ui<UIButton>(menu.generateMapRoot.transform, "Play");
		map.menuTexture = Ui<UITexture>(menu.generateMapRoot.transform, "Preview");
		menu.loadGameRoot = Child(menu.mainRoot.transform, "LoadGame");
		menu.quitGameQuestion = Child(menu.mainRoot.transform, "QuitQuestion");
		menu.newGameToggleComp = Ui<UIToggle>(menu.mainRoot.transform, "NewGameToggle");
		menu.loadGameToggleComp = Ui<UIToggle>(menu.mainRoot.transform, "LoadGameToggle");
		menu.escLoadGameToggleComp = Ui<UIToggle>(menu.mainRoot.transform, "EscLoadGameToggle");
		// The old in-game pause menu, shut.
		guiManager.escIngameMenu = Child(ui, "EscIngameMenu");
		guiManager.escIngameMenu.SetActive(false);
		// The UI's camera.
		Ui<Camera>(ui, "UICamera").gameObject.AddComponent<UICamera>();
		LoadSaveManager loadSave = gui.AddComponent<LoadSaveManager>();
		loadSave.entriesScrollView = Ui<UIScrollView>(ui, "SaveEntries");
		loadSave.entriesScrollView.verticalScrollBar = Ui<UIScrollBar>(ui, "SaveEntriesBar");
		loadSave.nameInput = Ui<UIInput>(ui, "SaveNameInput");
		loadSave.savingGameInfo = Child(ui, "SavingGameInfo");
		// The load screen: its headline, the save button, the list of saves (a row per file, from
		// the slot prefab), the overwrite question and the error window, both shut.
		menu.loadSaveManager = loadSave;
		loadSave.headLineLabel = Ui<UILabel>(menu.loadGameRoot.transform, "Headline");
		loadSave.saveBtnRoot = Child(menu.loadGameRoot.transform, "SaveButton");
		loadSave.entriesGrid = Ui<UIGrid>(loadSave.entriesScrollView.transform, "Grid");
		LoadSaveSlotItem slotItem = Child(prefabs, "SaveSlot").AddComponent<LoadSaveSlotItem>();
		slotItem.nameLabel = Ui<UILabel>(slotItem.transform, "Name");
		slotItem.dateLabel = Ui<UILabel>(slotItem.transform, "Date");
		loadSave.slotItemPrefab = slotItem.gameObject;
		loadSave.overrideQuestion = Child(menu.loadGameRoot.transform, "OverrideQuestion");
		loadSave.overrideQuestion.SetActive(false);
		loadSave.overrideQuestionLabel = Ui<UILabel>(loadSave.overrideQuestion.transform, "Text");
		loadSave.errorWindow = Child(menu.loadGameRoot.transform, "ErrorWindow");
		loadSave.errorWindow.SetActive(false);
		loadSave.errorWindowLabel = Ui<UILabel>(loadSave.errorWindow.transform, "Text");
		SettingsManager settings = gui.AddComponent<SettingsManager>();
		settings.menuAudioController = Ui<DarkTonic.MasterAudio.PlaylistController>(ui, "MenuPlaylist");
		settings.ingameAudioController = Ui<DarkTonic.MasterAudio.PlaylistController>(ui, "IngamePlaylist");
		settings.audioAmbientBar = Ui<UIScrollBar>(ui, "AudioAmbientBar");
		settings.aaComp = cam.AddComponent<UnityStandardAssets.ImageEffects.Antialiasing>();
		settings.bloomComp = cam.AddComponent<UnityStandardAssets.ImageEffects.Bloom>();
		settings.ambientOcclusionComp = cam.AddComponent<HBAO>();
		settings.referenceAtlas = atlas;
		settings.referenceLSAtlas = Ui<UIAtlas>(prefabs, "ReferenceLSAtlas");
		SettingsScreen(settings, menu);
		// Before the TopOverview, whose OnEnable adds a pin tip.
		gui.AddComponent<GamePinTip>();
		TopOverview top = gui.AddComponent<TopOverview>();
		top.armedResidentsBtn = Child(ui, "ArmedResidentsButton");
		top.armedResToggle = Ui<UIToggle>(ui, "ArmedResidentsToggle");
		top.pauseToggle = Ui<UIToggle>(ui, "PauseToggle");
		top.playToggle = Ui<UIToggle>(ui, "PlayToggle");
		top.forwardToggle = Ui<UIToggle>(ui, "ForwardToggle");
		top.fastforwardToggle = Ui<UIToggle>(ui, "FastForwardToggle");
		// The speed buttons are one radio group.
		top.pauseToggle.group = top.playToggle.group = top.forwardToggle.group = top.fastforwardToggle.group = 1;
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
		// The bar's count of the current town's pioneers.
		Blank(Ui<HumanCounter>(ui, "PioneersCounter"), atlas).forPopulation = gc.populations[0];
		GameMessages messages = gui.AddComponent<GameMessages>();
		messages.messageListScrollView = Ui<UIScrollView>(ui, "MessageList");
		messages.messageListScrollbar = Ui<UIScrollBar>(ui, "MessageListBar");
		messages.messageListGrid = Ui<UIGrid>(ui, "MessageListGrid");
		// The pop-ups' root and their lowest place; three pop-ups at a time.
		messages.root = Child(ui, "Messages").transform;
		messages.lowestMessageRoot = Child(messages.root, "LowestMessage").transform;
		messages.maxMessages = 3;
		gui.AddComponent<InputController>();
		gui.AddComponent<TransportRoutes>();
		TutorialManager tutorial = gui.AddComponent<TutorialManager>();
		tutorial.frame = Child(ui, "TutorialFrame");
		tutorial.cameraMovementPage = Child(ui, "TutorialCameraMovement");
		tutorial.characterMovementPage = Child(ui, "TutorialCharacterMovement");
		tutorial.settlerPage = Child(ui, "TutorialSettler");
		tutorial.buildingsPage = Child(ui, "TutorialBuildings");
		tutorial.transportWagonPage = Child(ui, "TutorialTransportWagon");
		GUIWindows windows = gui.AddComponent<GUIWindows>();
		windows.buildingProfileAnchor = Child(ui, "BuildingProfile");
		windows.buildingsAnchor = Child(ui, "Buildings");
		windows.buildingToggleComp = Ui<GUIToggle>(ui, "BuildingsToggle");
		windows.profileAnchor = Child(ui, "Profile");
		windows.unitAnchor = Child(ui, "UnitProfile");
		windows.diplomacyAnchor = Child(ui, "Diplomacy");
		windows.cityOverviewToggleComp = Ui<GUIToggle>(ui, "CityOverviewToggle");
		windows.routesToggleComp = Ui<GUIToggle>(ui, "RoutesToggle");
		windows.mapToggleComp = Ui<GUIToggle>(ui, "MapToggle");
		windows.popLevelsToggleComp = Ui<GUIToggle>(ui, "PopulationLevelsToggle");
		// The diplomacy window with its party cards; the parties' request icons (always shown) and
		// the request window (shut), and the card and icon prefabs that the Gui pool spawns.
		windows.diplomacyToggleComp = Ui<GUIToggle>(ui, "DiplomacyToggle");
		EventDelegate.Add(windows.diplomacyToggleComp.onChange, () => windows.ToggleDiplomacy());
		windows.diplomacyAnchor.AddComponent<DiplomacyUI>().grid = Ui<UIGrid>(windows.diplomacyAnchor.transform, "Grid");
		DiplomacyCard diplomacyCard = Child(prefabs, "Diplo_slot").AddComponent<DiplomacyCard>();
		diplomacyCard.partyNameLabel = Ui<UILabel>(diplomacyCard.transform, "Name");
		diplomacyCard.picGenerator = Profile(diplomacyCard.transform);
		diplomacyCard.moodScrollbar = Ui<UIScrollBar>(diplomacyCard.transform, "Mood");
		diplomacyCard.messageLabel = Ui<UILabel>(diplomacyCard.transform, "Message");
		diplomacyCard.moneyTooltip = Ui<GUILocTooltip>(diplomacyCard.transform, "Tribute");
		diplomacyCard.tradeGO = Child(diplomacyCard.transform, "Trade");
		diplomacyCard.tradeGrid = Ui<UIGrid>(diplomacyCard.tradeGO.transform, "Grid");
		windows.requestUI = Child(ui, "PartyRequests").AddComponent<GameRequestsUI>();
		windows.requestUI.requestGrid = Ui<UIGrid>(windows.requestUI.transform, "Grid");
		windows.requestUiGO = Child(ui, "PartyRequestWindow");
		windows.requestUiGO.SetActive(false);
		windows.requestUI.requestTitleLabel = Ui<UILabel>(windows.requestUiGO.transform, "Title");
		windows.requestUI.message = Ui<UILabel>(windows.requestUiGO.transform, "Message");
		windows.requestUI.moodBar = Ui<UIScrollBar>(windows.requestUiGO.transform, "Mood");
		windows.requestUI.profileGen = Profile(windows.requestUiGO.transform);
		GameObject[] requestItems = new GameObject[2];
		for (int i = 0; i < requestItems.Length; i++)
		{
			GameRequestItem item = Child(prefabs, i == 0 ? "GangRequest" : "IndianRequest").AddComponent<GameRequestItem>();
			item.icon = Ui<UISprite>(item.transform, "Icon");
			item.circle = Ui<UISprite>(item.transform, "Circle");
			requestItems[i] = item.gameObject;
		}
		// The warnings' icons (a town's high crime, its missing workers, a good in short supply) on
		// their grid.
		gui.AddComponent<WarningItemManager>().warningGrid = Ui<UIGrid>(ui, "Warnings");
		// The hall panel's trade slot (the Gui pool's SalesSlotItem), whose amount slider calls the slot.
		SaleSlotItem saleSlot = WoodenSlot<SaleSlotItem>(prefabs, "SalesSlotItem", atlas);
		EventDelegate.Add(saleSlot.AmountSlider.onChange, saleSlot.SliderValueChanged);
		// The contracts window (opened from a train station), its offer and order lists, and the
		// slot prefabs it spawns from the Gui pool.
		windows.contractsAnchor = Child(ui, "Contracts");
		windows.contractsAnchor.SetActive(false);
		ContractsUI contracts = windows.contractsAnchor.AddComponent<ContractsUI>();
		contracts.contractScrollView = Ui<UIScrollView>(contracts.transform, "ContractList");
		contracts.contractScrollView.verticalScrollBar = Ui<UIScrollBar>(contracts.transform, "ContractListBar");
		contracts.contractGrid = Ui<UIGrid>(contracts.contractScrollView.transform, "Grid");
		contracts.orderScrollView = Ui<UIScrollView>(contracts.transform, "OrderList");
		contracts.orderScrollView.verticalScrollBar = Ui<UIScrollBar>(contracts.transform, "OrderListBar");
		contracts.orderGrid = Ui<UIGrid>(contracts.orderScrollView.transform, "Grid");
		ContractSlot contractSlot = Ui<ContractSlot>(prefabs, "Contract_slot");
		contractSlot.goodIcon = Ui<UISprite>(contractSlot.transform, "Good");
		contractSlot.goodTooltip = contractSlot.goodIcon.gameObject.AddComponent<GUILocTooltip>();
		Blank(contractSlot, atlas);
		OrderSlot orderSlot = Ui<OrderSlot>(prefabs, "Order_slot");
		orderSlot.goodIcon = Ui<UISprite>(orderSlot.transform, "Good");
		orderSlot.goodTooltip = orderSlot.goodIcon.gameObject.AddComponent<GUILocTooltip>();
		Blank(orderSlot, atlas);
		GameObject[] screenPrefabs = Screens(windows, ui, prefabs, atlas);

		PinTip pinTip = Child(prefabs, "PinTip").AddComponent<PinTip>();
		pinTip.textLabel = Ui<UILabel>(pinTip.transform, "Text");
		pinTip.pinSprite = Ui<UISprite>(pinTip.transform, "Pin");
		// A message's panel (the pop-up and the history row): its icon and text.
		MessageItem messageItem = Child(prefabs, "GameMessage").AddComponent<MessageItem>();
		messageItem.gameObject.AddComponent<UIPanel>();
		messageItem.iconSprite = Ui<UISprite>(messageItem.transform, "Icon");
		messageItem.message = Ui<UILabel>(messageItem.transform, "Text");

		// The ground's markers: a move order's target, an attack's (on its target) and the areas' light
		// circles (a picture for a building's or a patrol's area, then one numbered for each job
		// place; the outline coloured by the circle). A trade good of a party's card. A control key's
		// row in the settings, whose key label starts its change.
		LightCircle lightCircle = Ui<LightCircle>(prefabs, "LightCircle");
		lightCircle.textureMaps = Enumerable.Range(0, 10).Select(i => (Texture)new Texture2D(1, 1)).ToArray();
		lightCircle.outerLine = Ui<MeshRenderer>(lightCircle.transform, "OuterLine");
		lightCircle.outerLine.sharedMaterial = new Material((Shader)null);
		NeedResourceMiniItem tradeGood = Blank(Ui<NeedResourceMiniItem>(prefabs, "NeedResource_big"), atlas);
		ControlKeyBindItem keyBind = Blank(Ui<ControlKeyBindItem>(prefabs, "KeyBind"), atlas);
		Buttons(keyBind, (keyBind.keyLabel.gameObject, "ChangeKey"));

		GameObject pools = root("Pools");
		// With the minimap's wagon and bandit camp markers, the trade slots and the contract and order
		// slots that the hall and contract panels spawn, and the screens' prefabs.
		Pool(pools.transform, "Gui", screenPrefabs.Concat(new GameObject[] { pinTip.gameObject, Child(prefabs, "MiniSettlerWagonMarker"), Child(prefabs, "MiniTransportWagonMarker"), Child(prefabs, "MiniBanditCampMarker"),
			saleSlot.gameObject, contractSlot.gameObject, orderSlot.gameObject, messageItem.gameObject,
			diplomacyCard.gameObject, requestItems[0], requestItems[1], Warning<CrimeWarningItem>(prefabs, "CrimeWarning"), Warning<JobWarningItem>(prefabs, "JobWarning"),
			Warning<ResWarningItem>(prefabs, "ResWarning"), Child(prefabs, "TargetCircle"), Child(prefabs, "AttackCircle"), lightCircle.gameObject, tradeGood.gameObject,
			keyBind.gameObject }).ToArray());
		// With the blood of a fight: a wound's splash, the lane of a bleeding creature (a particle
		// system that it plays and stops) and the pool where one died; the undertaker's cart; a crop
		// field's tiles and its ghost's; the icons over the mountains' mines.
		Pool(pools.transform, "Objects", WorldObjects(prefabs).Concat(new GameObject[] { Child(prefabs, "river_ambient"), BorderLine(prefabs), DestroySmoke(prefabs),
			Child(prefabs, "bloodsplash"), Ui<ParticleSystem>(prefabs, "bloodlane").gameObject, Child(prefabs, "Blood"), Cart(prefabs), CropTile(prefabs),
			Child(prefabs, "GhostCropTile") }).Concat(MineIcons(prefabs)).ToArray());
		// The hall's trader and the fire station's wagon.
		Pool(pools.transform, "Units", trader, fireWagon);
		// The trains on the track, which a locomotive gives back at the track's end.
		Pool(pools.transform, "Trains");
		// Buildings and the stacks of goods that storage slots and ground piles show.
		Pool(pools.transform, "Buildings");
		// The ghosts of buildings being placed; a founding's site marker, the icons over a settler's
		// head and over a building (stopped, or with a problem); the settlers and their trees.
		Pool(pools.transform, "Ghosts");
		Pool(pools.transform, "Icons", Child(prefabs, "HallIcon"), Child(prefabs, "Homeless"), Child(prefabs, "Injured"), Child(prefabs, "BadMood"),
			Child(prefabs, "Flu"), Child(prefabs, "Cholera"), Child(prefabs, "Handcuffs"), Child(prefabs, "Rage"), Child(prefabs, "Scared"), Child(prefabs, "Zzz"),
			Child(prefabs, "buildingstop"), Child(prefabs, "questionmark"));
		Pool(pools.transform, "Humans");
		// The hats and hair that the human types' data spawn on a settler's head, given back here.
		Pool(pools.transform, "HumanItems");
		Pool(pools.transform, "BehaviorTrees", HumanTree(prefabs));
		Pool(pools.transform, "ResourceStacks");
		PoolManagerLoader loader = pools.AddComponent<PoolManagerLoader>();
		loader.preloadPrefabs = ScriptableObject.CreateInstance<PreloadPrefabs>();
		loader.tipLabel = Ui<UILabel>(pools.transform, "TipLabel");

		AstarPath astar = root("A*").AddComponent<AstarPath>();
		astar.graphs = new Pathfinding.NavGraph[] { new Pathfinding.NavGraph(), new Pathfinding.NavGraph() };

		// The scene's objects and prefabs as Unity loads them, with their types and assets (and again
		// with a test's scene data).
		Action load = () =>
		{
			HashSet<object> done = new HashSet<object>(ReferenceEqualityComparer.Instance);
			foreach (GameObject go in roots.Append(prefabs.gameObject))
			{
				foreach (Component component in go.GetComponentsInChildren<Component>(true))
				{
					Serialized(component, done);
				}
			}
		};
		load();
		if (sceneData != null)
		{
			sceneData(roots, prefabs);
			load();
		}
		foreach (GameObject go in roots)
		{
			go.SetActive(true);
		}
	}
}
