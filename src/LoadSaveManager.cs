/*
 * Saves and loads whole games as gzip-compressed files in the SaveGames folder under the
 * persistent data path, and runs the menu that lists those files. SaveAll writes game state in a
 * fixed order through an in-memory ES2Writer and then compresses the stream to disk. LoadAll
 * decompresses the file and reads the same order back, reading a field only when the save's
 * version header is above the version that added it. Entities are rebuilt in two passes: each is
 * first spawned with its id and transform and stored in the static loaded-entity dictionaries,
 * then its full data is read once every entity exists. Update adds up unpaused real time and
 * triggers Autosave, which rotates through at most ten Autosave files.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets.Map;
using GameUtils;
using I2.Loc;
using PathologicalGames;
using UnityEngine;

/// <summary>
/// Menu component for the save and load screen; Awake stores it in the static mgr field, which the
/// static SaveGame, LoadGame, ShowError and SelectSaveGame use.
/// </summary>
public class LoadSaveManager : BaseClass
{
    /// <summary>
    /// Creatures spawned during LoadAll, keyed by their saved entity id. Humans and animals are
    /// added in the first pass and fetched again in the second pass and for gibbets; Add throws if
    /// a save holds the same id twice.
    /// </summary>
    public static Dictionary<int, Creature> creaturesLoaded = new Dictionary<int, Creature>();
    /// <summary>
    /// Units spawned in LoadAll's first pass, keyed by entity id, so the second pass can find each
    /// one when it reads that unit's data.
    /// </summary>
    public static Dictionary<int, Unit> unitsLoaded = new Dictionary<int, Unit>();
    /// <summary>
    /// Objects spawned in LoadAll's first pass, keyed by entity id. The second pass looks each id
    /// up here, and a missing id throws KeyNotFoundException.
    /// </summary>
    public static Dictionary<int, GameEntity> objectsLoaded = new Dictionary<int, GameEntity>();

    public UILabel headLineLabel;
    public GameObject saveBtnRoot;
    /// <summary>
    /// File name, without the .sav extension, of the entry that load, remove and the overwrite
    /// prompt act on.
    /// </summary>
    public static string SelectedSaveGame;
    public UIGrid entriesGrid;
    public UIScrollView entriesScrollView;
    public UIInput nameInput;
    public static List<LoadSaveSlotItem> slotItems = new List<LoadSaveSlotItem>();
    public GameObject slotItemPrefab;
    /// <summary>
    /// Uses the Memory location, so ES2 only fills and reads byte buffers; this class does the gzip
    /// and file I/O itself.
    /// </summary>
    public static ES2Settings settings;
    public GameObject overrideQuestion;
    public UILabel overrideQuestionLabel;
    public GameObject savingGameInfo;
    public GameObject errorWindow;
    public UILabel errorWindowLabel;
    /// <summary>
    /// Set in Awake; the static entry points dereference it, so they fail if they run before any
    /// instance has awoken.
    /// </summary>
    public static LoadSaveManager mgr;

    public void Awake()
    {
        mgr = this;
        // Both the end of a scrollbar drag and the scroll view stopping call the same handler,
        // which snaps the list again once it has moved.
        this.entriesScrollView.verticalScrollBar.onDragFinished += this.OnScrollViewStoppedMoving;
        this.entriesScrollView.onStoppedMoving += this.OnScrollViewStoppedMoving;
        settings = new ES2Settings(ES2Settings.SaveLocation.Memory);
        // Each typed character is passed through OnValidateSaveGameInput, so the name can be used
        // directly as a file name.
        this.nameInput.onValidate = this.OnValidateSaveGameInput;
        // CreateDirectory does nothing when the folder already exists; it makes sure the later
        // GetFiles calls have a folder to read.
        Directory.CreateDirectory(Application.persistentDataPath + "/SaveGames/");
    }

    public static Creature GetLoadedCreature(int id)
    {
        // Returns null for any id that the current load has not spawned.
        return !creaturesLoaded.ContainsKey(id) ? null : creaturesLoaded[id];
    }


    /// <summary>
    /// Seconds of unpaused real time since the last autosave was scheduled; Update compares it with
    /// the quick-save interval.
    /// </summary>
    public static float lastAutoSave;
    /// <summary>
    /// The realtimeSinceStartup reading from the last Update; the gap to the next reading is the
    /// time added to lastAutoSave.
    /// </summary>
    private static float realtimeGone;
    /// <summary>
    /// Version number read from the header of the most recently loaded save; LoadAll tests it to
    /// decide which optional fields the stream holds.
    /// </summary>
    public static int SaveGameGameVersion;

    public static void ResetAutoSave()
    {
        lastAutoSave = 0;
        // Counting starts now, so the time spent in the menus before a start or load is not added.
        realtimeGone = Time.realtimeSinceStartup;
    }
    /// <summary>
    /// Uses real time rather than scaled time, so game speed does not change how often autosaves
    /// happen.
    /// </summary>
    public void Update()
    {
        if (!GameManager.GameStarted)
        {
            return;
        }
        // 0.0001 is the time scale MakePixelPerfectScrollView sets while the menu is open in a
        // started game. In that state only the baseline moves forward, so time spent in the menu
        // is not counted. The exact float comparison matches because both places use the same
        // literal.
        if (Time.timeScale == 0.0001f)
        {
            realtimeGone = Time.realtimeSinceStartup;
            return;
        }
        lastAutoSave += Time.realtimeSinceStartup - realtimeGone;
        realtimeGone = Time.realtimeSinceStartup;
        // A quickSaveMinutes of 0 turns autosave off. Example: 5 minutes gives a 300-second
        // threshold, so the save is scheduled on the first Update after lastAutoSave passes 300.
        if (SettingsManager.quickSaveMinutes != 0 && lastAutoSave > SettingsManager.quickSaveMinutes * 60)
        {
            // The info object is shown now; the save runs 0.1 seconds later and hides the object
            // when it finishes.
            savingGameInfo.SetActive(true);
            vp_Timer.In(0.1f, () =>
            {
                Autosave();
                savingGameInfo.SetActive(false);
            });
            // Reset at once rather than inside the callback, so the Updates before the timer fires
            // do not schedule more saves.
            lastAutoSave = 0;
        }
    }

    /// <summary>
    /// Collects the .sav files whose names contain "Autosave", oldest first by last write time.
    /// Below ten it creates the next number; otherwise it overwrites the oldest one. Example: with
    /// Autosave 1 to 10 present and Autosave 3 the oldest, the save goes to Autosave 3, which then
    /// becomes the newest.
    /// </summary>
    public static void Autosave()
    {
        var directory = new DirectoryInfo(Application.persistentDataPath + "/SaveGames/");
        var myFiles = directory.GetFiles().OrderBy(p => p.LastWriteTime).ToArray();
        var saveList = new List<FileInfo>();
        foreach (var file in myFiles)
        {
            if (file.Extension == ".sav")
            {
                if (Path.GetFileNameWithoutExtension(file.FullName).Contains("Autosave"))
                {
                    saveList.Add(file);
                }
            }
        }

        // Example: with four autosaves present the new file is named "Autosave 5".
        if (saveList.Count < 10)
        {
            SaveGame("Autosave " + (saveList.Count + 1));
        }
        else
        {
            // saveList is sorted oldest first, so index 0 is the least recently written autosave.
            SaveGame(Path.GetFileNameWithoutExtension(saveList[0].FullName));
        }
    }

    /// <summary>
    /// Static so that code without a reference to the menu can show a message; it goes through mgr.
    /// </summary>
    public static void ShowError(string text)
    {
        mgr.errorWindow.SetActive(true);
        mgr.errorWindowLabel.text = text;
    }

    public void HideError()
    {
        errorWindow.SetActive(false);
    }

    /// <summary>
    /// Rebuilds the list from the .sav files, newest first. It destroys the old entries and makes
    /// the newest file the selection.
    /// </summary>
    public void LoadEntries()
    {
        // MonoBehaviour.Invoke runs on scaled time, so the time scale is put back to 1 here.
        // Otherwise the 0.1-second Invoke below would take about 1000 real seconds at 0.0001.
        Time.timeScale = 1;
        GameManager.GameSpeed = GameSpeed.Play;
        foreach (var item in slotItems)
        {
            Destroy(item.gameObject);
        }
        slotItems.Clear();
        entriesGrid.Reposition();
        var directory = new DirectoryInfo(Application.persistentDataPath + "/SaveGames/");
        var myFiles = directory.GetFiles().OrderByDescending(p => p.LastWriteTime).ToArray();
        var i = 0;
        foreach (var file in myFiles)
        {
            if (file.Extension == ".sav")
            {
                var go = NGUITools.AddChild(entriesGrid.gameObject, slotItemPrefab);
                go.transform.localPosition = Vector3.zero;
                // Zero-padded names keep alphabetical order the same as list order: the eighth
                // entry is "0007" and the twelfth is "0011".
                go.name = i.ToString().PadLeft(4, '0');
                i++;
                var lsis = go.GetComponent<LoadSaveSlotItem>();
                lsis.nameLabel.text = Path.GetFileNameWithoutExtension(file.FullName);
                lsis.dateLabel.text = file.LastWriteTime.ToString("MM/dd/yyyy H:mm:ss");
                slotItems.Add(lsis);
                // i was just incremented, so i == 1 picks the first .sav file, which is the newest
                // because of the descending sort.
                if (i == 1)
                {
                    SelectedSaveGame = lsis.nameLabel.text;
                }
            }
        }
        // Asks the grid to reposition on its next update; the delayed call below then runs
        // MakePixelPerfectScrollView on the placed entries.
        entriesGrid.repositionNow = true;
        Invoke("MakePixelPerfectScrollView", 0.1f);
    }

    /// <summary>
    /// Scrollbar value at the last snap; it lets repeated stop events at the same position skip the
    /// work.
    /// </summary>
    static float lastScrollBarValue;
    void OnScrollViewStoppedMoving()
    {
        if (lastScrollBarValue == entriesScrollView.verticalScrollBar.value)
        {
            return;
        }
        MakePixelPerfectScrollView();
        lastScrollBarValue = entriesScrollView.verticalScrollBar.value;
    }

    /// <summary>
    /// Repositions the grid, calls Round on the scroll view and on every entry, sets wheel
    /// scrolling and refreshes the scrollbars. At the end it pauses a started game at the menu's
    /// sentinel time scale.
    /// </summary>
    void MakePixelPerfectScrollView()
    {
        this.entriesScrollView.transform.Round();
        this.entriesGrid.Reposition();
        foreach (var nuSlotItem in slotItems)
        {
            nuSlotItem.transform.Round();
        }
        // Wheel scrolling is switched on only above 13 entries; with 13 or fewer the factor is 0
        // and the wheel does nothing.
        if (slotItems.Count > 13)
        {
            this.entriesScrollView.scrollWheelFactor = 1;
        }
        else
        {
            this.entriesScrollView.scrollWheelFactor = 0;
        }
        this.entriesScrollView.UpdateScrollbars();
        if (GameManager.GameStarted)
        {
            // This exact value is what Update treats as paused. LoadEntries sets the time scale
            // back to 1 before this runs again.
            Time.timeScale = 0.0001f;
        }
    }
    /// <summary>
    /// The selection changes only if a .sav file with that name exists. The input field is set
    /// either way, so an unknown name puts the previous selection back into the field.
    /// </summary>
    public static void SelectSaveGame(string name)
    {
        if (SaveGameExists(name))
        {
            SelectedSaveGame = name;
        }
        mgr.nameInput.value = SelectedSaveGame;
    }

    /// <summary>
    /// Linear scan for a .sav file whose name without extension equals name exactly; the sort order
    /// does not change the result.
    /// </summary>
    public static bool SaveGameExists(string name)
    {
        var directory = new DirectoryInfo(Application.persistentDataPath + "/SaveGames/");
        var myFiles = directory.GetFiles().OrderBy(p => p.LastWriteTime).ToArray();
        foreach (var file in myFiles)
        {
            if (file.Extension == ".sav")
            {
                if (Path.GetFileNameWithoutExtension(file.FullName).Equals(name))
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Save button handler. The typed name becomes the selection; an existing file opens the
    /// overwrite prompt, whose confirm calls SaveSelectedGame and whose cancel calls
    /// DontSaveSelectedGame. A new name is saved at once.
    /// </summary>
    public void CanSaveSelectedGame()
    {
        if (String.IsNullOrEmpty(this.nameInput.value))
        {
            return;
        }
        if (this.nameInput.value != SelectedSaveGame)
        {
            SelectedSaveGame = this.nameInput.value;
        }
        if (SaveGameExists(SelectedSaveGame))
        {
            // The localized text takes the save name as its first format argument.
            overrideQuestionLabel.text = string.Format(ScriptLocalization.Get("menu/save_override_question"), SelectedSaveGame);
            overrideQuestion.SetActive(true);
        }
        else
        {
            SaveSelectedGame();
        }
    }

    /// <summary>
    /// Saves under the current input text, closes the overwrite prompt and rebuilds the list so the
    /// written file appears with its new date.
    /// </summary>
    public void SaveSelectedGame()
    {
        if (String.IsNullOrEmpty(this.nameInput.value))
        {
            return;
        }
        overrideQuestion.SetActive(false);
        SaveGame(this.nameInput.value);
        LoadEntries();
    }

    public void DontSaveSelectedGame()
    {
        overrideQuestion.SetActive(false);
    }

    /// <summary>
    /// Returns quietly if nothing is selected or the file is gone.
    /// </summary>
    public void LoadSelectedGame()
    {
        if (String.IsNullOrEmpty(SelectedSaveGame))
        {
            return;
        }
        if (!SaveGameExists(SelectedSaveGame))
        {
            return;
        }
        // Clearing GameStarted stops Update from counting toward an autosave while the load runs.
        GameManager.GameStarted = false;
        // The second argument is true when the save button is hidden, which is the state ShowLoad
        // leaves.
        GUIManager.Instance.LoadGame(SelectedSaveGame, !saveBtnRoot.activeInHierarchy);
    }

    /// <summary>
    /// Deletes the first .sav file whose name matches the selection, then rebuilds the list, which
    /// selects the newest remaining file.
    /// </summary>
    public void RemoveSelectedGame()
    {
        if (String.IsNullOrEmpty(SelectedSaveGame))
        {
            return;
        }
        if (!SaveGameExists(SelectedSaveGame))
        {
            return;
        }
        var directory = new DirectoryInfo(Application.persistentDataPath + "/SaveGames/");
        var myFiles = directory.GetFiles().OrderBy(p => p.LastWriteTime).ToArray();
        foreach (var file in myFiles)
        {
            if (file.Extension == ".sav")
            {
                if (Path.GetFileNameWithoutExtension(file.FullName).Equals(SelectedSaveGame))
                {
                    File.Delete(file.FullName);
                    LoadEntries();
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Opens the menu in save-and-load mode. After the list is built, the newest entry is selected
    /// so its name fills the input field.
    /// </summary>
    public void ShowSaveLoad()
    {
        this.nameInput.gameObject.SetActive(true);
        this.saveBtnRoot.SetActive(true);
        headLineLabel.text = ScriptLocalization.Get("menu/load_save_game");
        this.LoadEntries();
        if (slotItems.Count != 0)
        {
            SelectSaveGame(slotItems[0].nameLabel.text);
        }
    }

    /// <summary>
    /// Opens the menu in load-only mode; the name input and save button stay hidden, so only the
    /// entries can be chosen.
    /// </summary>
    public void ShowLoad()
    {
        this.nameInput.gameObject.SetActive(false);
        this.saveBtnRoot.SetActive(false);
        headLineLabel.text = ScriptLocalization.Get("menu/load_game");
        this.LoadEntries();
    }

    /// <summary>
    /// NGUI onValidate callback: returning char 0 rejects the typed character. Any character in
    /// Path.GetInvalidFileNameChars is refused; all others pass through unchanged.
    /// </summary>
    char OnValidateSaveGameInput(string text, int charIndex, char addedChar)
    {
        foreach (var invalidChar in Path.GetInvalidFileNameChars())
        {
            if (invalidChar == addedChar)
            {
                return (char)0;
            }
        }
        return addedChar;
    }

    /// <summary>
    /// Builds the full path from the name; File.ReadAllBytes in LoadAll throws if the file does not
    /// exist.
    /// </summary>
    public static void LoadGame(string saveGameName)
    {
        mgr.LoadAll(Application.persistentDataPath + "/SaveGames/" + saveGameName + ".sav");
    }

    public static void SaveGame(string saveGameName)
    {
        mgr.SaveAll(Application.persistentDataPath + "/SaveGames/" + saveGameName + ".sav");
    }

    /// <summary>
    /// Resets the game and empties the id dictionaries, so ids from an earlier load cannot clash
    /// with ids in this one.
    /// </summary>
    void BeforeLoad()
    {
        GameManager.ResetGame();
        creaturesLoaded.Clear();
        unitsLoaded.Clear();
        objectsLoaded.Clear();
    }

    /// <summary>
    /// The parameter is a full file path. Reads must follow SaveAll's write order exactly; a single
    /// skipped or extra read shifts every later value. Each version test reads a field only if the
    /// save's version is above the one that added it.
    /// </summary>
    public void LoadAll(string saveGameName)
    {
        this.BeforeLoad();
        var decompressedBytes = GameUtils.CompressionUtils.DecompressGzip(File.ReadAllBytes(saveGameName));
        using (var reader = ES2Reader.Create(decompressedBytes, settings))
        {
            // The version comes first in the stream because every later optional read depends on
            // it.
            SaveGameGameVersion = reader.Read<int>();
            var gameGUID = reader.Read<string>();
            GameManager.CurrentGameGUID = gameGUID;
            // Example: a version-23 save holds the seed here; a version-22 save does not, so the
            // seed keeps its value and the next read is GameTimeGone.
            if (SaveGameGameVersion > 22)
            {
                ProceduralMap.Seed = reader.Read<int>();
            }
            GameManager.GameTimeGone = reader.Read<float>();
            if (SaveGameGameVersion > 5)
            {
                GameManager.InGameTimeGone = reader.Read<float>();
            }
            // Difficulty, AgressiveAnimals and Bandits were all added after version 37 and are
            // written together.
            if (SaveGameGameVersion > 37)
            {
                GameManager.Instance.Difficulty = reader.Read<DifficultyMode>();
            }
            if (SaveGameGameVersion > 37)
            {
                GameManager.Instance.AgressiveAnimals = reader.Read<bool>();
            }
            if (SaveGameGameVersion > 37)
            {
                GameManager.Instance.Bandits = reader.Read<bool>();
            }
            // Stream order follows SaveAll, not version order: in a version-45 save, Indians is
            // absent and WildAnimalsBreed is read straight after Bandits.
            if (SaveGameGameVersion > 53)
            {
                GameManager.Instance.Indians = reader.Read<bool>();
            }
            if (SaveGameGameVersion > 41)
            {
                GameManager.Instance.WildAnimalsBreed = reader.Read<bool>();
            }
            GameWeather.Instance.startTime = reader.Read<float>();
            GameWeather.Instance.dayCounter = reader.Read<int>();
            GameWeather.Instance.monthCounter = reader.Read<int>();
            GameWeather.Instance.yearCounter = reader.Read<int>();
            GameWeather.Instance.lastSeason = reader.Read<GameWeather.Season>();
            GameWeather.Instance.season = reader.Read<GameWeather.Season>();
            GameWeather.Instance.seasonBlendT = reader.Read<float>();
            // Not stored in the save; every load starts with this flag false.
            GameWeather.Instance.textureChanged = false;
            GameWeather.Instance.t = reader.Read<float>();
            GameWeather.Instance.weather = reader.Read<GameWeather.WeatherType>();
            GameWeather.Instance.weatherBefore = reader.Read<GameWeather.WeatherType>();
            RenderSettings.ambientLight = reader.Read<Color>();
            GameWeather.Instance.lastAmbient = reader.Read<Color>();
            if (SaveGameGameVersion > 10)
            {
                GameWeather.Instance.lastWeatherChange = reader.Read<float>();
                GameWeather.Instance.currentWeatherLength = reader.Read<int>();
            }
            // Runs only after every stored weather field has been read.
            GameWeather.Instance.CalculateTimes();


            GameManager.Money = reader.Read<int>();
            if (SaveGameGameVersion > 34)
            {
                GameManager.BorrowedMoney = reader.Read<int>();
            }
            // Each entry is an EntityType key followed by a price; a key that is already present
            // is overwritten.
            if (SaveGameGameVersion > 5)
            {
                var dictCount = reader.Read<int>();
                for (var i = 0; i < dictCount; i++)
                {
                    // C# evaluates the indexer key before the assigned value, so the type is read
                    // before the price, matching the write order.
                    GameManager.Instance.tradePrice[reader.Read<EntityType>()] = reader.Read<float>();
                }
            }

            var mapCenters = reader.ReadArray<Assets.Map.Center>();

            ProceduralMap.MapCenters = mapCenters;
            if (SaveGameGameVersion > 31)
            {
                // Only occupied border points are saved. Each position divided by borderPointSize
                // gives the grid cell; for example, with a size of 10, position (35, 120) maps to
                // [3, 12].
                var borderPointsCount = reader.Read<int>();
                for (var i = 0; i < borderPointsCount; i++)
                {
                    var borderPos = reader.Read<Vector2>();
                    var borderPoint = ProceduralMap.BorderPoints[(int)(borderPos.x / ProceduralMap.borderPointSize), (int)(borderPos.y / ProceduralMap.borderPointSize)];
                    borderPoint.entityId = reader.Read<int>();
                }
            }

            // The map texture is gzip-compressed inside the already compressed file, and
            // SetMapTexture's result also feeds the terrain alpha map.
            byte[] compressedBytes = reader.ReadArray<byte>();
            var tmp = ProceduralMap.SetMapTexture(GameUtils.CompressionUtils.DecompressGzip(compressedBytes));
            ProceduralMap.SetTerrainAlphaMap(tmp);
            byte[] compressedBytesUi = reader.ReadArray<byte>();
            ProceduralMap.SetMapTextureUi(GameUtils.CompressionUtils.DecompressGzip(compressedBytesUi));
            // Start and end transform arrays for the rivers, in the order SaveAll writes them.
            var rivers1 = reader.ReadArray<ZenFulcrum.Track.SimpleTransform>();
            var rivers2 = reader.ReadArray<ZenFulcrum.Track.SimpleTransform>();
            RiverGenerator.LoadRiver(rivers1, rivers2);
            var rails1 = reader.ReadArray<ZenFulcrum.Track.SimpleTransform>();
            var rails2 = reader.ReadArray<ZenFulcrum.Track.SimpleTransform>();
            // Third array of track data, written from GetBridgeInformations.
            var rails3 = reader.ReadArray<bool>();
            TrainTrackGenerator.LoadTrack(rails1, rails2, rails3);

            // Camera position first, then the controller's x and y packed into a Vector2.
            var cameraPosition = reader.Read<Vector3>();
            var cameraXY = reader.Read<Vector2>();
            LevelController.Instance.cameraMover.position = cameraPosition;
            LevelController.Instance.cameraController.x = cameraXY.x;
            LevelController.Instance.cameraController.y = cameraXY.y;

            var dirTxtBytes = reader.ReadArray<byte>();
            DirtPainter.SetDirtTexture(GameUtils.CompressionUtils.DecompressGzip(dirTxtBytes));

            // Transports are added to GameTransports.TransportList.
            var transportListCount = reader.Read<int>();
            for (var i = 0; i < transportListCount; i++)
            {
                var transport = reader.Read<GameTransport>();
                GameTransports.TransportList.Add(transport);
            }

            if (SaveGameGameVersion > 18)
            {
                var gcPopulationsCount = reader.Read<int>();
                for (var i = 0; i < gcPopulationsCount; i++)
                {
                    // The receiver call, and its read of the type, is evaluated before the
                    // right-hand read, so type then amount matches the write order.
                    GameCreatures.GetPopulation(reader.Read<PopulationType>()).maxPopulationAmount = reader.Read<int>();
                }
            }
            if (SaveGameGameVersion > 19)
            {
                var gcHumanTypesCount = reader.Read<int>();
                for (var i = 0; i < gcHumanTypesCount; i++)
                {
                    GameCreatures.GetHumanTypeByEntityType(reader.Read<EntityType>()).lastSpawnTime = reader.Read<float>();
                }
            }
            // Contracts exist only in saves above version 56.
            if (SaveGameGameVersion > 56)
            {
                var contractsCount = reader.Read<int>();
                for (var i = 0; i < contractsCount; i++)
                {
                    GameContracts.Instance.contractList.Add(reader.Read<Contract>());
                }
            }

            var producedResCount = reader.Read<int>();
            for (var i = 0; i < producedResCount; i++)
            {
                GameResources.AddProducedResourceType(reader.Read<EntityType>());
            }

            // Count is followed by that many GroundResource records.
            var groundResourceCount = reader.Read<int>();
            for (var i = 0; i < groundResourceCount; i++)
            {
                var gameground = reader.Read<GroundResource>();
                // A pile saved without a resource type comes back null and is skipped.
                if (gameground != null)
                    GroundResources.Add(gameground);
            }
            // These records are read only to move past them; their values are discarded so the
            // stream stays aligned.
            var cellObjectesCachedCount = reader.Read<int>();
            for (var i = 0; i < cellObjectesCachedCount; i++)
            {
                reader.Read<CellObject2>();
            }

            // Ids already handled, so a second nature entity with the same id is despawned rather
            // than placed.
            var natureObjectsAllIds = new List<int>();

            var natureEntityCount = reader.Read<int>();
            for (var i = 0; i < natureEntityCount; i++)
            {
                var entityType = reader.Read<EntityType>();
                var templateIndex = reader.Read<int>();
                var natureType = GameNatures.GetNatureTypeByEntityType(entityType);
                var nTemplate = natureType.templates[0];
                // A template index outside the type's templates falls back to template 0.
                if (templateIndex < natureType.templates.Length)
                {
                    nTemplate = natureType.templates[templateIndex];
                }
                var natureObject = PoolManager.Pools[nTemplate.PrefabPoolName].Spawn(nTemplate.Prefab).gameObject;
                var natureEntity = natureObject.GetComponent<Nature>();
                natureEntity.loaded = true;
                // The transform is read into the spawned object, then the component's fields
                // through the ES2 type of its runtime class.
                reader.Read(natureEntity.CachedTransform);
                reader.Read<Nature>(ES2TypeManager.GetES2Type(natureEntity.GetType()), natureEntity);
                var natureCellObject = ClusterManager2.FindCellObjectWithGameEntityId(natureEntity.EntityId);
                // Entities whose id no cell object has, and duplicates, go back to the pool; the
                // id is recorded either way.
                if (natureCellObject == null || natureObjectsAllIds.Contains(natureEntity.EntityId))
                {
                    PoolManager.Pools[nTemplate.PrefabPoolName].Despawn(natureObject.transform, string.Empty, true, true);
                }
                else
                {
                    natureCellObject.Place(natureEntity);
                }
                natureObjectsAllIds.Add(natureEntity.EntityId);
            }
            // Types the game no longer knows are skipped, but both of their values are still read.
            if (SaveGameGameVersion > 23)
            {
                var buildingTypesCount = reader.Read<int>();
                for (var i = 0; i < buildingTypesCount; i++)
                {
                    var entityType = reader.Read<EntityType>();
                    var gotOnce = reader.Read<bool>();
                    var buildingType = GameBuildings.GetBuildingTypeByEntityType(entityType);
                    if (buildingType != null)
                    {
                        buildingType.glowedOnce = gotOnce;
                    }
                }
            }

            var buildingEntityCount = reader.Read<int>();
            for (var i = 0; i < buildingEntityCount; i++)
            {
                var entityType = reader.Read<EntityType>();
                var templateIndex = reader.Read<int>();
                var buildingType = GameBuildings.GetBuildingTypeByEntityType(entityType);

                // Same template fallback as for nature: an index outside templates becomes 0.
                templateIndex = templateIndex < buildingType.templates.Length ? templateIndex : 0;

                var natureObject = PoolManager.Pools[buildingType.templates[templateIndex].PrefabPoolName].Spawn(buildingType.templates[templateIndex].Prefab).gameObject;
                var buildingEntity = natureObject.GetComponent<Building>();
                buildingEntity.loaded = true;
                reader.Read(buildingEntity.CachedTransform);
                // Full building data is read in this single pass, unlike objects and creatures,
                // which wait for the second pass.
                reader.Read<Building>(ES2TypeManager.GetES2Type(buildingEntity.GetType()), buildingEntity);
                // Hotels from saves at version 48 or below are removed once their data is read.
                if (buildingEntity is Hotel && SaveGameGameVersion <= 48)
                {
                    buildingEntity.Delete();
                    continue;
                }
                // A building with a matching cell object is placed into it; otherwise OnPlaced
                // runs without a cell.
                var buildingCellObject = ClusterManager2.FindCellObjectWithGameEntityId(buildingEntity.EntityId);
                if (buildingCellObject != null)
                {
                    buildingCellObject.Place(buildingEntity);
                }
                else
                {
                    buildingEntity.OnPlaced();
                }
            }
            // Runs after every building is loaded; each undertaker with BuildUpOnce set gets
            // SetCart.
            foreach (var building in this.WorldEventHandler.Buildings.Get())
            {
                if (building.entityType == EntityType.UndertakerBuilding)
                {
                    if (building.BuildUpOnce)
                    {
                        ((Undertaker)building).SetCart();
                    }
                }
            }
            // First pass for objects: id, type, template and transform only. Their full data
            // follows after the transport routes.
            var gameObjectCount = reader.Read<int>();
            for (var i = 0; i < gameObjectCount; i++)
            {
                var entityId = reader.Read<int>();
                var entityType = reader.Read<EntityType>();
                var templateIndex = reader.Read<int>();

                var objectEntityObject = GameObjects.CreateObject(entityType, templateIndex).gameObject;
                var objectEntity = objectEntityObject.GetComponent<GameEntity>();
                objectEntity.loaded = true;
                objectEntity.EntityId = entityId;
                reader.Read(objectEntity.RawCachedTransform);
                objectsLoaded.Add(objectEntity.EntityId, objectEntity);
            }

            creaturesLoaded.Clear();
            var humanCount = reader.Read<int>();
            for (var i = 0; i < humanCount; i++)
            {
                var entityId = reader.Read<int>();
                var entityType = reader.Read<EntityType>();
                // A human saved with type None is rebuilt as a Laborer, so CreateHuman gets a
                // usable type.
                if (entityType == EntityType.None)
                {
                    entityType = EntityType.Laborer;
                }
                var templateIndex = reader.Read<int>();
                // Material, hat and hair indices are read in the order SaveAll writes them and
                // passed to CreateHuman to rebuild the appearance.
                var templateMatIndex = reader.Read<int>();
                var hatIndex = reader.Read<int>();
                var hatMatIndex = reader.Read<int>();
                var hairIndex = reader.Read<int>();
                var hairMatIndex = reader.Read<int>();

                var creatureEntity = GameCreatures.CreateHuman(entityType, true, templateIndex, templateMatIndex, hatIndex, hatMatIndex, hairIndex, hairMatIndex);
                var humanTransform = creatureEntity.CachedTransform;
                creatureEntity.loaded = true;
                creatureEntity.EntityId = entityId;
                creatureEntity.RawCachedTransform.position = reader.Read<Vector3>();
                creatureEntity.RawCachedTransform.rotation = reader.Read<Quaternion>();
                creaturesLoaded.Add(entityId, creatureEntity);
                // Humans are registered with GameManager here as soon as they are spawned.
                GameManager.AddEntity(creatureEntity);
            }
            #region SaveGameVersionUpdater
            // Only saves from versions 15 to 17 hold seat assignments at this point. They are
            // applied after the humans exist so each id resolves; an id of 0 or an unknown id
            // leaves the seat untouched.
            if (SaveGameGameVersion > 14 && SaveGameGameVersion < 18)
            {
                transportListCount = reader.Read<int>();
                for (var i = 0; i < transportListCount; i++)
                {
                    var seatId = reader.Read<int>();
                    var entityId = reader.Read<int>();
                    if (entityId != 0 && creaturesLoaded.ContainsKey(entityId))
                    {
                        GameTransports.GetTransportById(seatId).OccupiedBy = creaturesLoaded[entityId];
                    }
                }
            }
            #endregion

            // Gibbets were loaded before humans, so the hung human's id is resolved only now;
            // UpdateLoadedGibbet runs whether or not the id resolved.
            foreach (var building in this.WorldEventHandler.Buildings.Get())
            {
                if (building.entityType == EntityType.Gibbet)
                {
                    var gibbet = (Gibbet)building;
                    if (gibbet.hungHumanId != 0 && creaturesLoaded.ContainsKey(gibbet.hungHumanId))
                    {
                        gibbet.HungHuman = (Human)creaturesLoaded[gibbet.hungHumanId];
                    }
                    gibbet.UpdateLoadedGibbet();
                }
            }
            // First pass for animals: id, type, template and transform. Animals share
            // creaturesLoaded with humans, so their ids must not collide.
            var animalCount = reader.Read<int>();
            for (var i = 0; i < animalCount; i++)
            {
                var entityId = reader.Read<int>();
                var entityType = reader.Read<EntityType>();
                var templateIndex = reader.Read<int>();
                var animalType = GameCreatures.GetAnimalTypeByEntityType(entityType);
                var animalEntityObject = PoolManager.Pools[animalType.templates[templateIndex].PrefabPoolName].Spawn(animalType.templates[templateIndex].Prefab).gameObject;
                var animalEntity = animalEntityObject.GetComponent<Animal>();
                animalEntity.loaded = true;
                animalEntity.EntityId = entityId;
                reader.Read(animalEntity.RawCachedTransform);
                creaturesLoaded.Add(entityId, animalEntity);
            }
            // First pass for units: id, type, template and transform only.
            unitsLoaded.Clear();
            var unitCount = reader.Read<int>();
            for (var i = 0; i < unitCount; i++)
            {
                var entityId = reader.Read<int>();
                var entityType = reader.Read<EntityType>();
                var templateIndex = reader.Read<int>();
                var unitType = GameUnits.GetUnitTypeByEntityType(entityType);
                var unitObject = PoolManager.Pools[unitType.templates[templateIndex].PrefabPoolName].Spawn(unitType.templates[templateIndex].Prefab).gameObject;
                // Searches the children as well, so the Unit component may sit below the spawned
                // root.
                var unitEntity = unitObject.GetComponentInChildren<Unit>();
                unitEntity.loaded = true;
                unitEntity.EntityId = entityId;
                reader.Read(unitEntity.RawCachedTransform);
                unitsLoaded.Add(unitEntity.EntityId, unitEntity);

            }
            // Clears the old routes and the current route before the saved routes are added.
            TransportRoutes.Instance.routes.Clear();
            TransportRoutes.CurrentRoute = null;
            var transportRoutesCount = reader.Read<int>();
            for (var i = 0; i < transportRoutesCount; i++)
            {
                TransportRoutes.Instance.routes.Add(reader.Read<TransportRoute>());
            }
            // Second pass, in the order objects, units, animals, humans, which matches SaveAll. It
            // reuses the first-pass counts and reads an id before each record to find the spawned
            // entity.
            for (var i = 0; i < gameObjectCount; i++)
            {
                var entityId = reader.Read<int>();
                var objectEntity = objectsLoaded[entityId];
                reader.Read(ES2TypeManager.GetES2Type(objectEntity.GetType()), objectEntity);
                objectEntity.OnPlaced();
            }
            for (var i = 0; i < unitCount; i++)
            {
                var entityId = reader.Read<int>();
                var unitEntity = unitsLoaded[entityId];
                reader.Read(ES2TypeManager.GetES2Type(unitEntity.GetType()), unitEntity);
                unitEntity.OnPlaced();
            }
            for (var i = 0; i < animalCount; i++)
            {
                var entityId = reader.Read<int>();
                // The id was added by the animal loop, so the cast holds unless an animal and a
                // human share an id.
                var animalEntity = (Animal)creaturesLoaded[entityId];
                reader.Read(ES2TypeManager.GetES2Type(animalEntity.GetType()), animalEntity);
                var animalCellObject = ClusterManager2.FindCellObjectWithGameEntityId(animalEntity.EntityId);
                if (animalCellObject != null)
                {
                    animalCellObject.Place(animalEntity);
                }
                else
                {
                    animalEntity.OnPlaced();
                }
            }
            for (var i = 0; i < humanCount; i++)
            {
                var entityId = reader.Read<int>();
                var humanEntity = (Human)creaturesLoaded[entityId];
                reader.Read(ES2TypeManager.GetES2Type(humanEntity.GetType()), humanEntity);
                // Reading the data may write None back into entityType, so it is mapped to Laborer
                // a second time.
                if (humanEntity.entityType == EntityType.None)
                {
                    humanEntity.entityType = EntityType.Laborer;
                }
                var creatureCellObject = ClusterManager2.FindCellObjectWithGameEntityId(humanEntity.EntityId);
                if (creatureCellObject != null)
                {
                    creatureCellObject.Place(humanEntity);
                }
                else
                {
                    // Unlike animals, which fall back to OnPlaced, a human with no matching cell
                    // object is despawned.
                    humanEntity.Despawn();
                }
            }
            // Gang timing is read in every save; the indian cooldown only above version 55 and
            // LastId only above version 32.
            GameParties.lastGangEvent = reader.Read<float>();
            GameParties.gangEventCooldown = reader.Read<float>();
            if (SaveGameGameVersion > 55)
            {
                GameParties.indianEventCooldown = reader.Read<float>();
            }
            if (SaveGameGameVersion > 32)
            {
                GameParties.LastId = reader.Read<int>();
            }
            // Parties are followed by party requests, each as a count and then that many records.
            var gpCount = reader.Read<int>();
            for (var i = 0; i < gpCount; i++)
            {
                GameParties.Parties.Add(reader.Read<GameParty>());
            }

            var gprCount = reader.Read<int>();
            for (var i = 0; i < gprCount; i++)
            {
                GameParties.Requests.Add(reader.Read<GamePartyRequest>());
            }
            if (SaveGameGameVersion > 44)
            {
                // Nine entity groups, one per bind key, each saved as an id array. Ids that no
                // longer resolve to an entity are dropped, and each group replaces the old list.
                var bindKeysCount = 9;
                for (var i = 0; i < bindKeysCount; i++)
                {
                    var bindKeyGameEntities = new List<GameEntity>();
                    var ids = reader.ReadArray<int>();
                    foreach (var id in ids)
                    {
                        var ge = GameManager.GetEntityByEntityId(id);
                        if (ge != null)
                        {
                            bindKeyGameEntities.Add(ge);
                        }
                    }
                    InputController.Instance.bindKeys[i] = bindKeyGameEntities;
                }
            }
        }
        // Runs after the reader is disposed and all weather fields are set, so the stored season
        // shows at once.
        GameWeather.Instance.BlendSeasonInstant();
    }

    /// <summary>
    /// Writes every field LoadAll can read, without version checks, after GameManager.Version. A
    /// new field has to be written here and read in LoadAll at the same position, behind a version
    /// test.
    /// </summary>
    public void SaveAll(string saveGameName)
    {
        using (var writer = ES2Writer.Create(settings))
        {
            // Write values into the ES2Writer
            writer.Write(GameManager.Version);
            writer.Write(GameManager.CurrentGameGUID);
            writer.Write(ProceduralMap.Seed);
            writer.Write(GameManager.GameTimeGone);
            writer.Write(GameManager.InGameTimeGone);
            writer.Write(GameManager.Instance.Difficulty);
            writer.Write(GameManager.Instance.AgressiveAnimals);
            writer.Write(GameManager.Instance.Bandits);
            writer.Write(GameManager.Instance.Indians);
            writer.Write(GameManager.Instance.WildAnimalsBreed);
            writer.Write(GameWeather.Instance.startTime);
            writer.Write(GameWeather.Instance.dayCounter);
            writer.Write(GameWeather.Instance.monthCounter);
            writer.Write(GameWeather.Instance.yearCounter);
            writer.Write(GameWeather.Instance.lastSeason);
            writer.Write(GameWeather.Instance.season);
            writer.Write(GameWeather.Instance.seasonBlendT);
            writer.Write(GameWeather.Instance.t);
            writer.Write(GameWeather.Instance.weather);
            writer.Write(GameWeather.Instance.weatherBefore);
            writer.Write(RenderSettings.ambientLight);
            writer.Write(GameWeather.Instance.lastAmbient);
            writer.Write(GameWeather.Instance.lastWeatherChange);
            writer.Write(GameWeather.Instance.currentWeatherLength);

            writer.Write(GameManager.Money);
            writer.Write(GameManager.BorrowedMoney);
            writer.Write(GameManager.Instance.tradePrice.Count);
            foreach (var kvp in GameManager.Instance.tradePrice)
            {
                writer.Write(kvp.Key);
                writer.Write(kvp.Value);
            }
            writer.Write(ProceduralMap.MapCenters);
            // Only occupied points are kept; LoadAll uses each saved position to find the matching
            // grid cell.
            var borderPoints = new List<BorderPoint>();
            var borderPointsArray = ProceduralMap.BorderPoints;
            for (var i = 0; i < borderPointsArray.GetLength(0); i++)
            {
                for (var j = 0; j < borderPointsArray.GetLength(1); j++)
                {
                    var borderPoint = borderPointsArray[i, j];
                    if (!borderPoint.Occupied)
                    {
                        continue;
                    }
                    borderPoints.Add(borderPoint);
                }
            }
            writer.Write(borderPoints.Count);
            foreach (var borderPoint in borderPoints)
            {
                writer.Write(borderPoint.position);
                writer.Write(borderPoint.entityId);
            }
            // Raw texture bytes are gzip-compressed on their own before being written.
            var mapTextureBytes = ProceduralMap.Instance.mapTexture.GetRawTextureData();
            writer.Write(GameUtils.CompressionUtils.CompressGzip(mapTextureBytes));
            var mapTextureUiBytes = ProceduralMap.Instance.mapTextureUI.GetRawTextureData();
            writer.Write(GameUtils.CompressionUtils.CompressGzip(mapTextureUiBytes));
            writer.Write(RiverGenerator.GetStartTrackTransforms());
            writer.Write(RiverGenerator.GetEndTrackTransforms());
            writer.Write(TrainTrackGenerator.GetStartTrackTransforms());
            writer.Write(TrainTrackGenerator.GetEndTrackTransforms());
            writer.Write(TrainTrackGenerator.GetBridgeInformations());
            writer.Write(LevelController.Instance.cameraMover.position);
            // The camera controller's x and y are packed into one Vector2, matching the single
            // read in LoadAll.
            writer.Write(new Vector2(LevelController.Instance.cameraController.x, LevelController.Instance.cameraController.y));
            var dirtTxtBytes = DirtPainter.GetDirtTexture().GetRawTextureData();
            writer.Write(GameUtils.CompressionUtils.CompressGzip(dirtTxtBytes));

            var transportListCount = GameTransports.TransportList.Count;
            writer.Write(transportListCount);
            for (var i = 0; i < GameTransports.TransportList.Count; i++)
            {
                writer.Write(GameTransports.TransportList[i]);
            }

            // Each population is written as its type followed by its maximum amount.
            writer.Write(GameCreatures.gc.populations.Length);
            for (var i = 0; i < GameCreatures.gc.populations.Length; i++)
            {
                writer.Write(GameCreatures.gc.populations[i].type);
                writer.Write(GameCreatures.gc.populations[i].maxPopulationAmount);
            }

            writer.Write(GameCreatures.gc.humanTypes.Length);
            for (var i = 0; i < GameCreatures.gc.humanTypes.Length; i++)
            {
                writer.Write(GameCreatures.gc.humanTypes[i].entityType);
                writer.Write(GameCreatures.gc.humanTypes[i].lastSpawnTime);
            }

            writer.Write(GameContracts.Instance.contractList.Count);
            for (var i = 0; i < GameContracts.Instance.contractList.Count; i++)
            {
                writer.Write(GameContracts.Instance.contractList[i]);
            }

            var producedResCount = GameResources.producedResourceTypes.Count;
            writer.Write(producedResCount);
            for (var i = 0; i < GameResources.producedResourceTypes.Count; i++)
            {
                writer.Write(GameResources.producedResourceTypes[i].entityType);
            }

            var groundResourceCount = GroundResources.ResourcesList.Count;
            writer.Write(groundResourceCount);
            for (var i = 0; i < GroundResources.ResourcesList.Count; i++)
            {
                writer.Write(GroundResources.ResourcesList[i]);
            }
            // LoadAll reads these records and discards them, so the count and records only need to
            // keep the stream aligned.
            var cellObjectesCachedCount = ClusterManager2.cachedCellObjects.Count;
            writer.Write(cellObjectesCachedCount);
            foreach (var cell in ClusterManager2.cachedCellObjects)
            {
                writer.Write(cell);
            }
            // Nature entities are written in one pass: type, template, transform, then the whole
            // entity.
            var natureEntityCount = this.WorldEventHandler.NatureEntities.Get().Count;
            writer.Write(natureEntityCount);
            foreach (var entity in this.WorldEventHandler.NatureEntities.Get())
            {
                writer.Write(entity.entityType);
                writer.Write(entity.templateIndex);
                writer.Write(entity.CachedTransform);
                writer.Write(entity);
            }
            // Glow flags for every building type, paired with the entity type so LoadAll can skip
            // unknown types.
            writer.Write(GameBuildings.gb.buildingTypes.Length);
            foreach (var buildingType in GameBuildings.gb.buildingTypes)
            {
                writer.Write(buildingType.entityType);
                writer.Write(buildingType.glowedOnce);
            }
            var buildingEntityCount = this.WorldEventHandler.Buildings.Get().Count;
            writer.Write(buildingEntityCount);
            foreach (var entity in this.WorldEventHandler.Buildings.Get())
            {
                writer.Write(entity.entityType);
                writer.Write(entity.templateIndex);
                writer.Write(entity.CachedTransform);
                writer.Write(entity);
            }
            // LoadAll reads exactly this many records, so GetObjectCount has to equal the number
            // of non-null entries written below.
            writer.Write(GameObjects.GetObjectCount());
            foreach (var entity in GameObjects.Objects)
            {
                if (entity.Value == null)
                {
                    continue;
                }
                writer.Write(entity.Value.EntityId);
                writer.Write(entity.Value.entityType);
                writer.Write(entity.Value.templateIndex);
                writer.Write(entity.Value.RawCachedTransform);
            }

            // First pass for humans: id, type, six appearance indices, position and rotation.
            var humanEntityCount = this.WorldEventHandler.Humans.Get().Count;
            writer.Write(humanEntityCount);
            foreach (var entity in this.WorldEventHandler.Humans.Get())
            {
                writer.Write(entity.EntityId);
                writer.Write(entity.entityType);
                writer.Write(entity.templateIndex);
                writer.Write(entity.templateMatIndex);
                writer.Write(entity.hatIndex);
                writer.Write(entity.hatMatIndex);
                writer.Write(entity.hairIndex);
                writer.Write(entity.hairMatIndex);
                writer.Write(entity.RawCachedTransform.position);
                writer.Write(entity.RawCachedTransform.rotation);
            }

            var animalEntityCount = this.WorldEventHandler.Animals.Get().Count;
            writer.Write(animalEntityCount);
            foreach (var entity in this.WorldEventHandler.Animals.Get())
            {
                writer.Write(entity.EntityId);
                writer.Write(entity.entityType);
                writer.Write(entity.templateIndex);
                writer.Write(entity.RawCachedTransform);
            }

            var unitEntityCount = this.WorldEventHandler.Units.Get().Count;
            writer.Write(unitEntityCount);
            foreach (var entity in this.WorldEventHandler.Units.Get())
            {
                writer.Write(entity.EntityId);
                writer.Write(entity.entityType);
                writer.Write(entity.templateIndex);
                writer.Write(entity.RawCachedTransform);
            }

            var transportRoutesCount = TransportRoutes.Instance.routes.Count;
            writer.Write(transportRoutesCount);
            foreach (var entity in TransportRoutes.Instance.routes)
            {
                writer.Write(entity);
            }
            // Second pass in the same order LoadAll uses: objects, units, animals, humans, each as
            // id then full data.
            foreach (var entity in GameObjects.Objects)
            {
                if (entity.Value == null)
                {
                    continue;
                }
                writer.Write(entity.Value.EntityId);
                writer.Write(entity.Value);
            }

            foreach (var entity in this.WorldEventHandler.Units.Get())
            {
                writer.Write(entity.EntityId);
                writer.Write(entity);
            }

            foreach (var entity in this.WorldEventHandler.Animals.Get())
            {
                writer.Write(entity.EntityId);
                writer.Write(entity);
            }

            foreach (var entity in this.WorldEventHandler.Humans.Get())
            {
                writer.Write(entity.EntityId);
                writer.Write(entity);
            }

            writer.Write(GameParties.lastGangEvent);
            writer.Write(GameParties.gangEventCooldown);
            writer.Write(GameParties.indianEventCooldown);
            writer.Write(GameParties.LastId);
            var gpCount = GameParties.Parties.Count;
            writer.Write(gpCount);
            for (var i = 0; i < GameParties.Parties.Count; i++)
            {
                writer.Write(GameParties.Parties[i]);
            }

            var gprCount = GameParties.Requests.Count;
            writer.Write(gprCount);
            for (var i = 0; i < GameParties.Requests.Count; i++)
            {
                writer.Write(GameParties.Requests[i]);
            }

            // Always writes nine arrays; a null bind-key group is written as an empty array so
            // LoadAll still finds nine.
            for (var i = 0; i < 9; i++)
            {
                var idList = new List<int>();
                if (InputController.Instance.bindKeys[i] != null)
                {
                    foreach (var entityBindKey in InputController.Instance.bindKeys[i])
                    {
                        idList.Add(entityBindKey.EntityId);
                    }
                }
                writer.Write(idList.ToArray());
            }

            // Save the writer to a file
            writer.Save();
            // Save finishes the in-memory stream. Its bytes are then gzip-compressed and written
            // to the path, overwriting any existing file.
            File.WriteAllBytes(saveGameName, GameUtils.CompressionUtils.CompressGzip(writer.stream.ReadAllBytes()));
        }
    }

    /// <summary>
    /// Spawns the prefab of the given type's template from that template's pool and returns its
    /// GameObject.
    /// </summary>
    private GameObject SpawnPrefab(GameEntityType gt)
    {
        var gameObject = PoolManager.Pools[gt.Template.PrefabPoolName].Spawn(gt.Template.Prefab).gameObject;
        return gameObject;
    }


}
