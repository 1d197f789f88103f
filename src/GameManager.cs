/*
 * Central Unity component that holds the tunable game settings, the global money, loan and clock
 * state, and the static lookup tables every system uses to resolve entities and their type
 * definitions. Awake publishes the singleton and builds the slot-type bit mask, and Start fills
 * the trade price and type lookup tables from the resource, building, creature, nature and unit
 * catalogues. StartGame arms the per-frame Update loop, which advances both clocks, pays the
 * hourly balance, refreshes the balance display and lets trade prices fall back over time. Update
 * also checks the loss conditions and calls GameOver, which freezes time; AcceptGameOver then
 * returns to the main menu and runs ResetGame to tear the world down.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using GameUtils;
using I2.Loc;
using AdvancedInspector;
using Pathfinding;

[AdvancedInspector.AdvancedInspector, ExecuteInEditMode]
public class GameManager : BaseClass
{
	/// <summary>
	/// Set in Awake to the last GameManager that woke; the static properties and helpers below read
	/// settings through it, so they need a live instance.
	/// </summary>
	public static GameManager Instance;

	public static GraphUpdateScene riverGUS;

	[Inspect]
	public SeasonEvent seasonEvent;

	#region Properties
	[Inspect, Header("Versioning")]
	public int version;
	[Inspect]
    public string versionName;
	[Inspect]
	public bool WildAnimalsBreed;
	[Inspect]
	public bool disableBuildingRequirements;
	[Inspect]
	public bool newJobItemSystem;
    [Inspect, Expandable]
    public GameResource[] logWalkResources;
    [Inspect, Expandable]
    public GameResource[] transportWalkResources;
    [Inspect, Expandable]
    public GameResource[] bagWalkResources;
    [Inspect, Expandable]
    public GameAttribute[] gameAttributes;
    [Inspect, Expandable]
	public HumanDisease[] humanDiseases;
	public static float areaBorderSizeStatic;
	[Inspect]
	public Color roundButtonGreen;
	[Inspect]
	public Color roundButtonYellow;
	[Inspect]
	public Color roundButtonOrange;
	[Inspect]
	public Color roundButtonRed;
	[Inspect]
	public Color roundButtonDarkRed;
	[Inspect]
	public Color roundButtonActive;
	[Inspect]
	public Color roundButtonDeactive;
	[Inspect]
    public Color[] ownTerritoryColors;
	[Inspect]
	public Color banditTerritoryColor;
	[Inspect]
	public Color indianTerritoryColor;
	[Inspect]
	public int[] territorySizes;
	[Inspect]
	public int[] territoryPrices;
	/// <summary>
	/// OR of every SlotType value, built in Awake; ContainsAny and ContainsAll use it as the upper
	/// bound of their bit loop, so it must be filled before they run.
	/// </summary>
	public static int SlotTypeHighestBitMask;
    [Inspect, Expandable]
    public WantedLevel[] wantedLevels;
    [Inspect, Expandable]
    public BanditCampEvent[] banditCampEvents;
    [Inspect, Expandable]
    public BanditEvent[] banditEvents;
    [Inspect, Expandable]
    public AnimalEvent[] animalEvents;
	[Inspect, Descriptor("Train Debug GUI", "Shows the train debug gui")]
	public bool debugGUITrain;
	[Inspect, Descriptor("Hall Debug GUI", "Shows the hall debug gui")]
	public bool debugGUIHall;
	[Inspect]
	public Material humanBurntMaterial;
	[Inspect]
	public Material humanShitMaterial;
	[Inspect]
	public int amountOfTips;
	[Inspect, Expandable]
	public DifficultyFloat dCrimeMoodMalus;
	[Inspect, Expandable]
	public DifficultyFloat dHomelessMoodMalus;
	[Inspect, Expandable]
	public DifficultyFloat dChurchMoodMalus;
	[Inspect, Expandable]
	public DifficultyFloat dDiseaseMoodMalus;
	[Inspect, Expandable]
	public DifficultyFloat hungerMoodMalus;
	[Inspect, Expandable]
	public DifficultyFloat dInjuredMoodMalus;
	[Inspect, Expandable]
	public DifficultyFloat dNoMalusMoodBonus;
	[Inspect]
	public AnimationCurve buildingDestroyYCurve;

	[Inspect, Header("Gunslinger Settings"), Space(1)]
	[Tooltip("Spawn gunslinger after x seconds")]
	public float gunslingerSpawnTime;
	[Inspect, Range(0f, 1f)]
	public float gunslingerSpawnChance;
	[Inspect]
	public int maxUnhiredGunslingerInCity;
	#endregion

	[Inspect]
	public DifficultyMode Difficulty = DifficultyMode.Normal;
	[Inspect]
	public bool AgressiveAnimals = true;
	[Inspect]
	public bool Bandits = true;
	[Inspect]
	public bool Indians = true;
	[Inspect]
	public float indiansAttackAfter = 8000.0f;
	[Inspect, Space(1)]
	public int startMoney = 25000;
	[Inspect]
	public int gameOverMoney = 1000;
	[Inspect]
	public int settlerWagonCosts = 500;
	[Inspect]
	public int transportWagonCosts = 500;
	[Inspect, Expandable]
	public Dictionary<EntityType, float> tradePrice = new Dictionary<EntityType, float>();
	[Inspect, Expandable]
	public List<GameInfluence> humanInfluences = new List<GameInfluence>();
	[Inspect]
	public float areaBorderSize = 1.5f;
	[Inspect]
	public Color areaStripeGrantColor = new Color32(20, 120, 7, 217);
	[Inspect]
	public Color areaBgGrantColor = new Color32(20, 120, 7, 217);
	[Inspect]
	public Color areaArrowGrantColor = new Color32(72, 201, 55, 206);
	[Inspect]
	public Color modelGrantColor = new Color32(169, 255, 158, 107);
	[Inspect]
	public Color areaStripeDenyColor = new Color32(120, 7, 19, 217);
	[Inspect]
	public Color areaBgDenyColor = new Color32(120, 7, 19, 217);
	[Inspect]
	public Color areaArrowDenyColor = new Color32(201, 55, 55, 206);
	[Inspect]
	public Color modelDenyColor = new Color32(255, 158, 158, 107);
	[Inspect]
	public Color areaStripeSelectColor = new Color32(118, 124, 18, 217);
	[Inspect]
	public Color areaBgSelectColor = new Color32(118, 124, 18, 217);
	[Inspect]
	public Color circleOuterSelectColor = new Color32(118, 124, 18, 217);
	[Inspect]
	public Color circleInnerSelectColor = new Color32(118, 124, 18, 217);
	[Inspect]
	public Color circleOuterEmptyColor = new Color32(118, 124, 18, 217);
	[Inspect]
	public float maxMoneyRobberyPercentage = 5.0f;
	[Inspect]
	public float crimeMalusMurder = 0.2f;
	[Inspect]
	public float crimeMalusTheft = 0.1f;
	[Inspect]
	public float crimeMalusBreakout = 0.2f;
	[Inspect]
	public float crimeReduce = 0.002f;
	[Inspect]
	public float horseDeathAfter = 600.0f;
	[Inspect]
	public float defaultTreeGrowTime = 600.0f;
	[Inspect]
	public float badSoilTreeGrowTime = 1800.0f;
	[Inspect]
	public float defaultAnimalGrowTime = 600.0f;
	[Inspect]
	public float animalBreedCooldown = 600.0f;
	[Inspect]
	public float fishBreedInterval = 60.0f;
	[Inspect]
	public float humanPlaqueByDeathAfter = 300.0f;
	[Inspect]
	public float humanRotAfter = 600.0f;
	[Inspect]
	public float crimeAffectsHumansAt = 0.8f;
	[Inspect]
	public float crimeMoodMalus = 0.0005f;
	[Inspect]
	public float homelessMoodMalus = 0.0005f;
	[Inspect]
	public float churchMoodMalus = 0.0005f;
	[Inspect]
	public float diseaseMoodMalus = 0.001f;
	[Inspect]
	public float injuredMoodMalus = 0.001f;
	[Inspect]
	public float noMalusMoodBonus = 0.001f;
	[Inspect]
	public float rageWhenMoodLess = 0.1f;
	[Inspect]
	public float stopRageWhenMoodOver = 0.15f;
	[Inspect, Tooltip("The mood value after rage (gave up)")]
	public float moodAfterRage = 0.5f;
	[Inspect, Tooltip("Min delay after rageWhenMoodLess reached in seconds")]
	public float rageDelayMin = 60;
	[Inspect, Tooltip("Max delay after rageWhenMoodLess reached in seconds")]
	public float rageDelayMax = 300;
	[Inspect]
	public float gunslingerCooldown = 300.0f;
	[Inspect, Tooltip("Max amount of transports per laborer before only laborer spawns")]
	public int laborerNeededSpawnRatio = 25;
	[Inspect, Tooltip("Max amount of transports per laborer before message appears")]
	public int laborerNeededMessageRatio = 50;
	[Inspect, Tooltip("Money for every abondened horse")]
	public int moneyForAbondenedHorse = 25;
	[Inspect, Tooltip("Money for dig up cemetery")]
	public int moneyForDigUpCemetery = 250;
	[Inspect]
	public float hourlyInterestRate = 0.04f;
	[Inspect]
	public int borrowMoneyStep = 2500;
	[Inspect]
	public int borrowMoneyMax = 25000;
	[Inspect]
	public int hotelUpgradePriceSettler = 2500;
	[Inspect]
	public int hotelUpgradePriceMerchant = 5000;

	/// <summary>
	/// Shared result buffer for GetEntitiesByEntityType; it is cleared and refilled on each call.
	/// </summary>
	public static List<GameEntity> entitiesTmpList = new List<GameEntity>();

	/// <summary>
	/// Entity id to entity registry; a removed entity may stay as a null value (see RemoveEntity),
	/// so lookups must handle null.
	/// </summary>
	public static Dictionary<int, GameEntity> Entities = new Dictionary<int, GameEntity>();
	public static Dictionary<EntityType, GameEntityType> entityTypeToGameEntityType = new Dictionary<EntityType, GameEntityType>();

	public static List<Blood> bloodSpawns = new List<Blood>();

	/// <summary>
	/// Backing store for Money; Update compares this field directly with gameOverMoney, while
	/// writes should go through Money so the GUI is told.
	/// </summary>
	static int money = 25000;

	/// <summary>
	/// Last weather hour seen by Update; -1 means no hour has been seen yet, so the first observed
	/// hour is only recorded and does not trigger a payday.
	/// </summary>
	public static int LastPaydayHour = -1;

	public static bool GameStarted = false;

	public static bool gameVanish = false;
	public static bool gameVanishC = false;

	public static int Version { get { return Instance.version; } }
	public static string VersionName { get { return Instance.versionName; } }

	public static bool DebugGUITrain { get { return Instance.debugGUITrain; } }
	public static bool DebugGUIHall { get { return Instance.debugGUIHall; } }

    static float balanceTimeGone;
    static float tradeTimeGone;

	public static int BorrowedMoney;

    static List<Building> tmpBuildings = new List<Building>();
    static List<Unit> tmpUnits = new List<Unit>();

    static string tmpU = "/Plug";
    static string tmpU1 = "ins/st";
    static string tmpU2 = "eam_ap";
    static string tmpU3 = "i64.dll";
    static int tmpI = 240000;
    static int tmpI2 = 9120;

	/// <summary>
	/// Assigning Money always pushes the new value to GUIManager, so every change is shown at once.
	/// </summary>
	public static int Money
	{
		get
		{
			return money;
		}
		set
		{
			money = value;
			GUIManager.SetMoney(money);
		}
	}

	/// <summary>
	/// Money still available before the game-over threshold is reached, e.g. 5000 money with
	/// gameOverMoney 1000 gives 4000.
	/// </summary>
	public static int BankruptMoney { get { return Money + (Instance.gameOverMoney * -1); } }

	/// <summary>
	/// Interest per in-game hour on the loan, rounded to an int: a rate of 0.04 on 2500 borrowed
	/// gives 100.
	/// </summary>
	public static int HourlyInterest
	{
		get
		{
			return Mathf.RoundToInt(Instance.hourlyInterestRate * BorrowedMoney);
		}
	}

	/// <summary>
	/// Net income per hour, recomputed on every read by walking all buildings and humans: building
	/// balances, minus wages, minus loan interest.
	/// </summary>
	public static int Balance
	{
		get
		{
            int i = 0;
            for (int k = 0; k < WorldEventHandler.Instance.Buildings.Get().Count; k++)
            {
                Building building = WorldEventHandler.Instance.Buildings.Get()[k];
                // Buildings still under construction add nothing, but one being upgraded keeps
                // counting its balance.
                if (!building.Unfinished || building.IsInUpgrade)
                    i += building.BuildingBalance;
            }
            for (int k = 0; k < WorldEventHandler.Instance.Humans.Get().Count; k++)
            {
                Human human = WorldEventHandler.Instance.Humans.Get()[k];
                // Only hired humans cost a wage; unhired ones are skipped.
                if (human.hired)
                    i -= human.Salary;
            }
            // Example: buildings summing 300, two hired humans at 50 each and 100 interest give
            // 300 - 100 - 100 = 100.
            i -= HourlyInterest;
			return i;
		}
	}

	public static float moneyPerSecond;

	[Inspect]
	public static float GameTimeGone;
	[Inspect]
	public static float InGameTimeGone;

	public static string CurrentGameGUID;

	public static GameSpeed GameSpeed;

	static float lastTime;

	/// <summary>
	/// Runs before Start on any component, so Instance is available to other scripts' Start
	/// methods.
	/// </summary>
	void Awake()
	{
		Instance = this;

		// ORing is idempotent, so a second Awake leaves the mask unchanged; with values 1, 2 and 4
		// the mask becomes 7.
		foreach(SlotType slotType in Enum.GetValues(typeof(SlotType)))
		{
			GameManager.SlotTypeHighestBitMask = GameManager.SlotTypeHighestBitMask | (int)slotType;
		}
	}

    /// <summary>
    /// Fills tradePrice with a zero entry per resource type and maps each catalogue's entity types
    /// to their definitions; when two catalogues share an entity type, the first one registered is
    /// kept.
    /// </summary>
    protected override void Start()
    {
        // Nothing is registered when the resource catalogue is missing; the other catalogues are
        // then read without their own null checks.
        if (GameResources.gr != null)
        {
            foreach (ResourceType resourceType in GameResources.gr.resourceTypes)
            {
                // The ContainsKey guards keep a repeated Start from throwing on duplicate keys.
                if (!tradePrice.ContainsKey(resourceType.entityType))
                    tradePrice.Add(resourceType.entityType, 0f);

                if (!entityTypeToGameEntityType.ContainsKey(resourceType.entityType))
                    entityTypeToGameEntityType.Add(resourceType.entityType, resourceType);
            }

            foreach (BuildingType buildingType in GameBuildings.gb.buildingTypes)
            {
                if (!entityTypeToGameEntityType.ContainsKey(buildingType.entityType))
                    entityTypeToGameEntityType.Add(buildingType.entityType, buildingType);
            }

            foreach (HumanType humanType in GameCreatures.gc.humanTypes)
            {
                if (!entityTypeToGameEntityType.ContainsKey(humanType.entityType))
                    entityTypeToGameEntityType.Add(humanType.entityType, humanType);
            }

            foreach (AnimalType animalType in GameCreatures.gc.animalTypes)
            {
                if (!entityTypeToGameEntityType.ContainsKey(animalType.entityType))
                    entityTypeToGameEntityType.Add(animalType.entityType, animalType);
            }

            foreach (NatureType natureType in GameNatures.gn.natureTypes)
            {
                if (!entityTypeToGameEntityType.ContainsKey(natureType.entityType))
                    entityTypeToGameEntityType.Add(natureType.entityType, natureType);
            }

            foreach (UnitType unitType in GameUnits.gu.unitTypes)
            {
                if (!entityTypeToGameEntityType.ContainsKey(unitType.entityType))
                    entityTypeToGameEntityType.Add(unitType.entityType, unitType);
            }
        }
    }

	/// <summary>
	/// Marks the game as running; with withoutGUID true the current GUID, both clocks, building
	/// state, message cooldowns, money and loan are kept as they are.
	/// </summary>
	public static void StartGame(bool withoutGUID = false)
	{
		LoadSaveManager.ResetAutoSave();

		GameStarted = true;

		if(!withoutGUID)
		{
			CurrentGameGUID = RandomUtils.GetUniqueID();
			GameTimeGone = 0f;
			InGameTimeGone = 0;
			GameBuildings.Reset();
			GameMessages.ResetCooldowns();
			SetStartMoney();
		}
            

		GameWeather.Instance.BlendSeasonInstant();
		SeasonFade.Fade(GameWeather.Instance.season);
		// Resets the real-time reference so the first Update adds only the time since this call to
		// GameTimeGone.
		lastTime = Time.realtimeSinceStartup;


	}

	/// <summary>
	/// Puts money back to the configured start amount and clears the loan, which also sets
	/// HourlyInterest to zero.
	/// </summary>
	public static void SetStartMoney()
	{
		Money = Instance.startMoney;
		BorrowedMoney = 0;
	}

	/// <summary>
	/// Only resource types already present in tradePrice are reset; missing keys are not added
	/// here.
	/// </summary>
	public static void ResetPrices()
	{
		foreach(ResourceType resourceType in GameResources.gr.resourceTypes)
		{
			if(Instance.tradePrice.ContainsKey(resourceType.entityType))
				Instance.tradePrice[resourceType.entityType] = 0f;
		}
	}

	/// <summary>
	/// Tears down the running world: deletes buildings, units and all remaining game objects, then
	/// resets each subsystem and finally clears the object and entity registries.
	/// </summary>
	public static void ResetGame()
	{
		TopOverview.ResetArmedResidents();
        // Deletion runs over copies of the lists, so the loops are not affected if Delete changes
        // the live collections.
        tmpBuildings = new List<Building>(WorldEventHandler.Instance.Buildings.Get());
        for(int i = 0; i < tmpBuildings.Count; i ++)
		{
			tmpBuildings[i].Delete();
		}
        tmpUnits = new List<Unit>(WorldEventHandler.Instance.Units.Get());
		for(int i = 0; i < tmpUnits.Count; i ++)
		{
			tmpUnits[i].Delete();
		}
		// The dictionary is copied because changing a Dictionary while enumerating it with foreach
		// throws InvalidOperationException.
		foreach(KeyValuePair<int, GameEntity> entity in new Dictionary<int, GameEntity>(GameObjects.Objects))
		{
			if(entity.Value != null)
				entity.Value.Delete();
		}

		ResetPrices();
		TransportRoutes.ResetAll();
		GameParties.Reset();
		WorldAmbient.Reset();
		GameMessages.ResetMessages();
		CameraController.instance.distance = 65f;
        ClusterManager2.RemoveBakers();
		ClusterManager2.RemoveAllCellObjects();
        ClusterCamera.Reset();
		GameTransports.ClearList();
        GroundResources.RemoveAll();
		DirtPainter.Reset();
		RiverGenerator.ResetRiver();
		TrainTrackGenerator.ResetTracks();
		RemoveBloodSpawns();
		CameraController.Reset();
		GameBuildings.Reset();
		GameMessages.ResetCooldowns();
		UniqueID.Reset();
		GameWeather.Reset();
		TopOverview.ResetSpeedButtons();
		GameResources.ResetProducedResources();
	    MapController.Reset();
        InputController.Reset();
		WarningItemManager.Reset();
        GameContracts.Reset();
        ContractsUI.Reset();

		// The registries are cleared after every Delete above, so entities that unregister
		// themselves during deletion do not leave entries behind.
		GameObjects.Objects.Clear();
        Entities.Clear();
		GameCreatures.Reset();

		GameTooltip.Hide(false);
		TutorialManager.HideTutorial();
        LightCircleManager.RemoveAll();
        GameTileHandlerHelper.ResetAll();
	}
    /// <summary>
    /// GameOver checker
    /// </summary>
	void Update()
	{
		// Every frame while a game is running: advances the clocks, checks the loss conditions,
		// runs payday on hour changes and drives the periodic balance and trade-price updates.
		if(!GameStarted)
			return;

		// A timeScale of exactly 0.0001 is the value GameOver sets, and it marks time as frozen
		// here; InGameTimeGone follows scaled time.
		if(Time.timeScale != 0.0001f)
		{
			InGameTimeGone += Time.deltaTime;
			Physics.autoSimulation = true;
		}
			

		// GameTimeGone adds real elapsed time, so it keeps counting at any game speed other than
		// the frozen value.
		if(Time.timeScale != 0.0001f)
			GameTimeGone += Time.realtimeSinceStartup - lastTime;

		lastTime = Time.realtimeSinceStartup;

		// The game is lost when CityLeft returns false and no settler wagon unit is left.
		if(!GameBuildings.CityLeft() && GameUnits.UnitAmountByEntityType(EntityType.SettlerWagon) == 0)
		{
			GameOver();
			return;
		}

		// Reaching the configured gameOverMoney or less also ends the game, and returning skips
		// the payday and price updates for that frame.
		if(money <= gameOverMoney)
		{
            GameOver();

			return;
		}

		// This warning is reached only when money is above gameOverMoney, because the check above
		// has already returned otherwise; after it shows, the message is held back for 15 * 60 =
		// 900 seconds.
		if(money <= 0 && !GameMessages.OnCooldown("lowFunds"))
		{
			GameMessages.AddMessage(ScriptLocalization.Get("messages/ingame/low_funds"), null, "icon_money");
			GameMessages.SetCooldown("lowFunds", 15f * 60);
		}

		if(this.WorldEventHandler != null && this.WorldEventHandler.WeatherSystem != null && this.WorldEventHandler.WeatherSystem.Get() != null)
		{
			
			// Pays once per change of the weather hour counter, e.g. going from hour 5 to 6 adds
			// one Balance to Money.
			if(this.WorldEventHandler.WeatherSystem.Get().hourCounter != LastPaydayHour)
			{
				if(LastPaydayHour != -1 && LastPaydayHour != this.WorldEventHandler.WeatherSystem.Get().hourCounter)
					Payday();

				LastPaydayHour = this.WorldEventHandler.WeatherSystem.Get().hourCounter;
			}		
		}

		if(this.WorldEventHandler != null && Application.isPlaying)
		{
			// Balance walks every building and human, so the GUI value is refreshed about once a
			// second and not every frame.
			if(balanceTimeGone >= 1f)
			{
				GUIManager.SetBalance(Balance);
				balanceTimeGone = 0f;
			}

			balanceTimeGone += Time.deltaTime;

			// Every 60 seconds each resource's trade price falls by its priceAdjustment and is
			// clamped at zero; this indexer throws if Start did not add the key.
			if(tradeTimeGone >= 60f)
			{
				foreach(ResourceType resourceType in GameResources.gr.resourceTypes)
				{
					tradePrice[resourceType.entityType]-= resourceType.priceAdjustment;
					if(tradePrice[resourceType.entityType] < 0f)
						tradePrice[resourceType.entityType] = 0f;
				}
				tradeTimeGone = 0f;
			}

			tradeTimeGone += Time.deltaTime;
		}

	}

	/// <summary>
	/// Stops the pickers, hides the tooltip and opens the game-over panel; play is not ended until
	/// AcceptGameOver runs.
	/// </summary>
	public void GameOver()
	{
		WorldEventHandler.Instance.HideInfo.Start(0f);
		WorldEventHandler.Instance.ChooseEntity.Stop(0f);
		WorldEventHandler.Instance.ChooseDeleteBuilding.Stop(0f);
		WorldEventHandler.Instance.ResourcePicker.Stop(0f);
		WorldEventHandler.Instance.ResourceSalePicker.Stop(0f);
		
		GameTooltip.Hide(false);

		// Freezing time with this exact value also tells Update to stop advancing the clocks.
		Time.timeScale = 0.0001f;
		GUIManager.Instance.newPaperRoot.SetActive(true);
	}

	/// <summary>
	/// Leaves the finished game: ends the game state, closes all panels and tools, returns to the
	/// main menu and wipes the world.
	/// </summary>
	public void AcceptGameOver()
	{
		GameStarted = false;
		
		InputController.SelectedEntities.Clear();
		this.WorldEventHandler.HideInfo.Start(0f);
		this.WorldEventHandler.HideBuildingProfile.Start(0f);
		this.WorldEventHandler.HideCreatureProfile.Start(0f);
		this.WorldEventHandler.HideUnitProfile.Start(0f);
		this.WorldEventHandler.HideUnitProfile.Start(0f);
		this.WorldEventHandler.ChooseEntity.TryStop(true);
		this.WorldEventHandler.ChooseDeleteBuilding.TryStop(true);
		this.WorldEventHandler.Rotate.TryStop(true);
		this.WorldEventHandler.RotateCamera.TryStop(true);
		this.WorldEventHandler.ResourcePicker.TryStop(true);
		this.WorldEventHandler.ResourceSalePicker.TryStop(true);

		GUIManager.Instance.levelRoot.SetActive(false);
		
		GUIManager.Instance.ingameGameObject.SetActive(false);

		MenuManager.Instance.GoToMainMenu();
		
		GameTooltip.Hide(false);

		// ResetGame runs before timeScale goes back to 1, so no simulation frame runs on a
		// half-reset world.
		ResetGame();
		Time.timeScale = 1f;

		GameSpeed = global::GameSpeed.Play;
	}

	/// <summary>
	/// Adds the net hourly Balance; a negative balance lowers Money through the setter, which
	/// updates the GUI.
	/// </summary>
	void Payday()
	{
		Money += Balance;
	}

	/// <summary>
	/// Reads the resource type's price rounded to the nearest int; tradePrice is not consulted.
	/// </summary>
	public static int GetBuyTradePrice(ResourceType type)
	{
		return Mathf.RoundToInt(type.price);
	}

	/// <summary>
	/// A negative rounded sell price becomes 1, while a price that rounds to 0 stays 0.
	/// </summary>
	public static int GetSellTradePrice(ResourceType type)
	{		
		int i = Mathf.RoundToInt(type.sellPrice);
		if(i < 0)
		{
			i = 1;
		}
		return i;
	}

	/// <summary>
	/// Raises the stored trade price by amount times priceAdjustment and clamps it at zero, e.g.
	/// amount 10 with adjustment 0.5 adds 5, and a negative amount lowers it.
	/// </summary>
	public static void AdjustTradePrice(ResourceType type, int amount)
	{
		Instance.tradePrice[type.entityType]+= amount * type.priceAdjustment;
		if(Instance.tradePrice[type.entityType] < 0f)
			Instance.tradePrice[type.entityType] = 0f;
	}

	/// <summary>
	/// Logs an error and returns null for an entity type that Start did not register.
	/// </summary>
	public static GameEntityType GetGameTypeFromEntityType(EntityType type)
	{
		if(!GameManager.entityTypeToGameEntityType.ContainsKey(type))
		{
			Debug.LogError("No GameEntityType found for EntityType: " + type);
			return null;
		}
			
		return GameManager.entityTypeToGameEntityType[type];
	}

	/// <summary>
	/// Linear search; returns the first attribute whose key matches exactly, or null.
	/// </summary>
	public static GameAttribute GetAttributeByKey(string key)
	{
		for(int i = 0; i < Instance.gameAttributes.Length; i ++)
		{
			if(key == Instance.gameAttributes[i].key)
				return Instance.gameAttributes[i];
		}

		return null;
	}

	/// <summary>
	/// Returns the first disease with the given type, or null if none matches.
	/// </summary>
	public HumanDisease GetDiseaseByType(HumanDiseaseType type)
	{
		for(int i = 0; i < Instance.humanDiseases.Length; i ++)
		{
			if(type == Instance.humanDiseases[i].type)
				return Instance.humanDiseases[i];
		}

		return null;
	}

	/// <summary>
	/// True if at least one bit is set in both masks, e.g. 3 and 2 share bit 2; bits above
	/// SlotTypeHighestBitMask are never checked.
	/// </summary>
	public static bool ContainsAny(SlotType flagsA, SlotType flagsB)
	{
		for (int flag = 1; flag <= SlotTypeHighestBitMask; flag = flag * 2)
		{
			if ((flagsA & (SlotType)flag) > 0 && 
				(flagsB & (SlotType)flag) > 0)
				return true;
		}

		return false;
	}

	/// <summary>
	/// True when every bit set in flagsA is also set in flagsB, so an empty flagsA always returns
	/// true; 3 against 1 returns false because bit 2 is missing.
	/// </summary>
	public static bool ContainsAll(SlotType flagsA, SlotType flagsB)
	{
		for (int flag = 1; flag <= SlotTypeHighestBitMask; flag = flag * 2)
		{
			if ((flagsA & (SlotType)flag) > 0 && 
				(flagsB & (SlotType)flag) == 0)
				return false;
		}

		return true;
	}

	/// <summary>
	/// Adds or replaces, so registering the same id again overwrites the earlier entity.
	/// </summary>
	public static void AddEntity(GameEntity entity)
	{
		if(Entities.ContainsKey(entity.EntityId))
			Entities[entity.EntityId] = entity;
		else
			Entities.Add(entity.EntityId, entity);
	}

	/// <summary>
	/// Keeps the key but sets the value to null, unlike RemoveEntityByEntityId, which drops the
	/// key.
	/// </summary>
	public static void RemoveEntity(GameEntity entity)
	{
		if(Entities.ContainsKey(entity.EntityId))
			Entities[entity.EntityId] = null;
	}

	public static void RemoveEntityByEntityId(int entityId)
	{
		Entities.Remove(entityId);
	}

	/// <summary>
	/// Returns null both for unknown ids and for ids cleared by RemoveEntity.
	/// </summary>
	public static GameEntity GetEntityByEntityId(int entityId)
	{
		if(Entities.ContainsKey(entityId))
		{
			return Entities[entityId];
		}
		else
		{
			return null;
		}
			
	}

	/// <summary>
	/// Returns the shared entitiesTmpList, which the next call overwrites, so callers that keep the
	/// result must copy it; null entries are skipped.
	/// </summary>
	public static List<GameEntity> GetEntitiesByEntityType(EntityType type)
	{
		entitiesTmpList.Clear();
		foreach(KeyValuePair<int, GameEntity> entity in Entities)
		{
			if(entity.Value != null && entity.Value.entityType == type)
				entitiesTmpList.Add(entity.Value);
		}
		return entitiesTmpList;
	}

	public static GameInfluence GetInfluenceByKey(string key)
	{
		for(int i = 0; i < Instance.humanInfluences.Count; i ++)
		{
			if(Instance.humanInfluences[i].key == key)
			{
				return Instance.humanInfluences[i];
			}
		}

		return null;
	}

	/// <summary>
	/// Both the entity type and the exact amount must match one entry; the same rule applies to the
	/// transport and bag checks below.
	/// </summary>
	public static bool ResourceIsLogwalk(EntityType type, int amount)
	{
		for(int i = 0; i < Instance.logWalkResources.Length; i ++)
		{
			if(type.Equals(Instance.logWalkResources[i].ResourceType.entityType) && amount == Instance.logWalkResources[i].Amount)
				return true;
		}

		return false;
	}

	public static bool ResourceIsTransportwalk(EntityType type, int amount)
	{
		for(int i = 0; i < Instance.transportWalkResources.Length; i ++)
		{
			if(type.Equals(Instance.transportWalkResources[i].ResourceType.entityType) && amount == Instance.transportWalkResources[i].Amount)
				return true;
		}

		return false;
	}

	public static bool ResourceIsBagwalk(EntityType type, int amount)
	{
		for(int i = 0; i < Instance.bagWalkResources.Length; i ++)
		{
			if(type.Equals(Instance.bagWalkResources[i].ResourceType.entityType) && amount == Instance.bagWalkResources[i].Amount)
				return true;
		}

		return false;
	}

	/// <summary>
	/// Removes every blood spawn from the scene and then empties the list.
	/// </summary>
	public static void RemoveBloodSpawns()
	{
		for(int i = 0; i < bloodSpawns.Count; i++)
		{
			bloodSpawns[i].RemoveBlood();
		}
		bloodSpawns.Clear();
	}

	/// <summary>
	/// Returns the first configured territory color that no hall's border uses yet.
	/// </summary>
	public static Color GetFreeTerritoryColor()
	{
		for(int i = 0; i < Instance.ownTerritoryColors.Length; i ++)
		{
			bool found = true;
			foreach(Hall hall in GameBuildings.halls)
			{
				if(hall.borderTool.color == Instance.ownTerritoryColors[i])
				{
					found = false;
					break;
				}
			}

			if(found)
				return Instance.ownTerritoryColors[i];
		}

		// Fallback when every configured color is taken or none are set.
		return Color.blue;
	}

	public void QuitGame()
	{
		Application.Quit();
	}

	/// <summary>
	/// Puts timeScale and speed back to normal and clears the running flag, so a frozen game-over
	/// state is not left behind in these statics.
	/// </summary>
	void OnApplicationQuit()
	{
		Time.timeScale = 1f;

		GameSpeed = global::GameSpeed.Play;
		GameStarted = false;
	}
}
