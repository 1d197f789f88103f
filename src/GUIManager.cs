/*
 * Runs the UI flow from startup through the menus and into a running game. Start can show a timed
 * logo sequence, then a first loading screen while prefabs preload. Update shows the main menu
 * once the preloader passes a vertex threshold. While a game runs, Update blinks the money label
 * and drives the build-button glow. LoadGame and GenerateNewMap mute audio, enable the level after
 * timed delays and clear MapGenerationComplete. LoadGame raises MapGenerationComplete itself after
 * its delay, and GenerateNewMap only starts generation. Once the flag is set and preloading has
 * stopped, Update calls GenerateMapComplete. That method rebuilds the resource pickers and the
 * build menu, swaps the music and starts the game. Other code reads and writes the static fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DarkTonic.MasterAudio;
using I2.Loc;
using UnityEngine;

public partial class GUIManager : BaseClass
{
    /// <summary>
    /// Read only when preloading is enabled. When true, the logo waits 4 s, plays its animation,
    /// and hands over to the loading screen 5 s later.
    /// </summary>
    public bool showLogoScreen = true;

    public Camera uiCamera;
    public UIRoot uiRoot;

    public GameObject logoScreenRoot;

    public Animation logoAnimation;

    //Main menu
    public GameObject firstLoadingScreenRoot;
    public GameObject mainMenuRoot;

    public GameObject loadingDrumSmallRoot;

    private float[,] heights;
    private int yRes;
    private int xRes;

    public MB2_LODManager lodManager;
    public GameObject levelRoot;

    public GameObject mapEditorRoot;

    //Ingame
    public UILabel moneyLabel;
    /// <summary>
    /// Supplies the base font size that Update uses for the money label. The blink adds 2 points to
    /// that size.
    /// </summary>
    public AtlasFontSizeChanger moneyLabelFontChanger;
    public UILabel balanceLabel;
    /// <summary>
    /// SetBalance picks the balance colours by the sign of the balance. Update picks the money
    /// colours by the sign of GameManager.Money.
    /// </summary>
    public Color balancePositiveColor;
    public Color balanceNegativeColor;
    public Color moneyPositiveColor;
    public Color moneyNegativeColor;
    public GameObject escIngameMenu;

    public LanguageSource languageSource;

    public GameObject newPaperRoot;
    public GameObject gridItem;

    public UIGrid saveEscGrid;

    public GameObject saveGameGridItem;

    public UIInput saveGameInput;

    public Localize saveEscButtonLocalize;
    public Localize saveEscTitleLocalize;

    public UIPlayAnimation saveEscPlayAnimation;

    public UIGrid loadEscGrid;

    public Localize loadEscButtonLocalize;
    public Localize loadEscTitleLocalize;

    public UIGrid loadGameGrid;
    public UIGrid mapGrid;

    public Animation loadGameAnimation;
    public Animation mainAnimation;
    public Animation loadingScreenAnimation;
    public Animation loadEscViewAnimation;
    public Animation mainEscViewAnimation;


    public GameObject loadingScreenGameObject;
    public GameObject[] loadingBackgrounds;

    //Tips
    public GameObject ingameGameObject;
    public UILabel tipLabel;

    //Buildingtab

    public UIGrid buildingTabsGrid;
    public GameObject buildingTabGridItem;
    public UITable buildingItemsTable;

    public GameObject woodenSlotPrefab;

    //ResourcePicker
    public UIGrid scheduleSlotGrid;
    public GameObject scheduleSlotPrefab;

    public GameObject resourcePickerGameobject;
    public UIGrid resourcePickerGrid;
    public UISprite resourcePickerBackground;

    public GameObject woodenSaleSlotPrefab;

    public GameObject resourceSalePickerGameobject;
    public UIGrid resourceSalePickerGrid;
    public UISprite resourceSalePickerBackground;

    public UITexture miniMapSprite;

    public GameObject buildButtonGlow;

    public UIButton generateRandomMapBtn;
    public UIButton playGameBtn;

    /// <summary>
    /// SetupBuildBuildingGUI destroys and refills both lists on every map completion, so repeated
    /// games do not stack duplicate tabs or slots. GetBuildingItemSlot and ChangeBuildingTab search
    /// these lists.
    /// </summary>
    public List<BuildingTabItemGUI> buildingTabGUIs = new List<BuildingTabItemGUI>();
    public List<BuildBuildingItem> buildingItems = new List<BuildBuildingItem>();

    /// <summary>
    /// SetupResourcePicker and SetupResourceSalePicker fill these lists with one ResourcePicker for
    /// each resource type that has showInPicker set.
    /// </summary>
    private List<ResourcePicker> resourcePickers = new List<ResourcePicker>();
    private List<ResourcePicker> resourceSalePickers = new List<ResourcePicker>();

    /// <summary>
    /// Set outside this class before a picker opens. OnStart_ResourcePicker and
    /// OnStart_ResourceSalePicker copy both values into every picker.
    /// </summary>
    public static Building ResourcePickerBuilding;
    public static ResourcePickerType ResourcePickerType;

    private float doubleClickTime;

    /// <summary>
    /// Assigned in Awake. The static helpers below dereference it, so they fail if called before
    /// this object has woken.
    /// </summary>
    public static GUIManager Instance;

    /// <summary>
    /// When true, Update raises the prefab rate and calls GenerateMapComplete once loading stops.
    /// GenerateMapComplete clears the flag, so the finish runs once per load.
    /// </summary>
    public static bool MapGenerationComplete;

    /// <summary>
    /// Cleared when preloading starts. Update sets it on the frame the vertex threshold is reached,
    /// so the main-menu swap happens only once.
    /// </summary>
    public static bool preloadPanelDone;

    /// <summary>
    /// True for a save load and false for a new map. GenerateMapComplete passes it to
    /// GameManager.StartGame.
    /// </summary>
    public static bool LoadingGame;

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        // GenerateMapComplete stops this playlist when it switches to the in-game playlist.
        MasterAudio.StartPlaylist("MenuController", "Menu");
        
        if (PoolManagerLoader.Instance.enablePreload) //Prefabs are preloaded
        {
            mainMenuRoot.SetActive(false);

            if (showLogoScreen)
            {
                logoScreenRoot.SetActive(true);

                // Timeline with the logo: 4 s wait, then the animation plays. After 5 s more the
                // loading screen replaces the logo. 1 s later the bounds are set up and loading
                // starts at 10 prefabs per frame, about 10 s after Start.
                vp_Timer.In(4f, () =>
                    {
                        logoAnimation.Play();
                        vp_Timer.In(5f, () =>
                        {
                            logoScreenRoot.SetActive(false);
                            firstLoadingScreenRoot.SetActive(true);

                            vp_Timer.In(1f, () =>
                            {
                                ProceduralMap.Instance.SetupBounds();
                                PoolManagerLoader.PrefabsPerFrame = 10;
                                PoolManagerLoader.Load = true;
                                preloadPanelDone = false;
                            });
                        });
                    });   
            }
            else
            {
                logoScreenRoot.SetActive(false);
                firstLoadingScreenRoot.SetActive(true);

                // Same startup steps as the logo path, with the loading screen shown at once and
                // loading starting 1 s later.
                vp_Timer.In(1f, () =>
                {
                    ProceduralMap.Instance.SetupBounds();
                    PoolManagerLoader.PrefabsPerFrame = 10;
                    PoolManagerLoader.Load = true;
                    preloadPanelDone = false;
                });
            }
        }
        else
        {
            // Without preloading, only the map bounds are set up. The roots stay as they are in
            // the scene.
            vp_Timer.In(1f, () =>
            {
                ProceduralMap.Instance.SetupBounds();
            });
        } 
    }

    /// <summary>
    /// Cycles from 0 to 1 s while money is negative and drives the label-size blink.
    /// </summary>
    private static float blinkTimer;

    void Update()
    {
        if (!preloadPanelDone && PoolManagerLoader.LastVertexCount >= PoolManagerLoader.Instance.firstPhaseVertexAmount)
        {
            SettingsManager.Instance.AcceptVideoSettings();
            mainMenuRoot.SetActive(true);
            firstLoadingScreenRoot.SetActive(false);
            PoolManagerLoader.PrefabsPerFrame = 0;
            preloadPanelDone = true;
        }

        if (GameManager.GameStarted)
        {
            if (GameManager.Money < 0)
            {
                Instance.moneyLabel.color = Instance.moneyNegativeColor;

                // The blink traced with a deltaTime of 0.1: timer values 0 to 0.4 use the base
                // size, 0.5 to 0.9 use base+2, and at 1.0 the timer resets to 0. The size set on
                // the frame before the reset is kept for that frame.
                if (blinkTimer >= 1f)
                {
                    blinkTimer = 0f;
                }
                else if (blinkTimer >= 0.5f)
                {
                    Instance.moneyLabel.fontSize = moneyLabelFontChanger.GetFontSize()+2;
                }
                else
                {
                    Instance.moneyLabel.fontSize = moneyLabelFontChanger.GetFontSize();
                }
                blinkTimer += Time.deltaTime;
            }
            else
            {
                // With zero or positive money, the size and colour are reset every frame. This
                // clears any blink state left from a negative balance.
                Instance.moneyLabel.fontSize = moneyLabelFontChanger.GetFontSize();
                Instance.moneyLabel.color = Instance.moneyPositiveColor;
            }

            bool haveBuildingGlowing = false;

            //Check for glow for "notebook buttons"
            for (int i = 0; i < buildingTabGUIs.Count; i++)
            {
                if (buildingTabGUIs[i].IsGlowing)
                {
                    haveBuildingGlowing = true;
                    if (!buildButtonGlow.activeSelf)
                    {
                        buildButtonGlow.SetActive(true);
                        break;
                    }
                }
            }

            if (!haveBuildingGlowing)
            {
                if (buildButtonGlow.activeSelf)
                {
                    buildButtonGlow.SetActive(false);
                }
            }
        }

        // Everything below runs only after a load or generation has been flagged complete.
        if (!MapGenerationComplete)
        {
            return;
        }

        PoolManagerLoader.PrefabsPerFrame = 10;

        // Waits until the preloader reports Load as false and no game is running.
        // GenerateMapComplete then clears MapGenerationComplete, so the next frame returns early.
        if (!PoolManagerLoader.Load && !GameManager.GameStarted)
        {
            GenerateMapComplete();
        }
    }

    public void GenerateRandom(UIInput inputField)
    {
        // Both buttons stay disabled until MapPreviewDone re-enables them.
        generateRandomMapBtn.isEnabled = false;
        playGameBtn.isEnabled = false;
        ProceduralMap.Instance.GenerateRandom(inputField);
    }

    public static void MapPreviewDone()
    {
        Instance.generateRandomMapBtn.isEnabled = true;
        Instance.playGameBtn.isEnabled = true;
        ShowSmallLoadingDrum(false);
    }

    public static void ShowSmallLoadingDrum(bool show = true)
    {
        Instance.loadingDrumSmallRoot.SetActive(show);
    }

    public static void SetMoney(int money)
    {
        // "N0" adds group separators with no decimals in the current culture. With en-US, 1234567
        // gives "$ 1,234,567" and -500 gives "$ -500".
        Instance.moneyLabel.text = "$ " + money.ToString("N0");
    }

    public static void SetBalance(int balance)
    {
        Instance.balanceLabel.text = "$ " + balance.ToString("N0");

        // Zero counts as positive and takes balancePositiveColor.
        if (balance < 0)
        {
            Instance.balanceLabel.color = Instance.balanceNegativeColor;
        }
        else
        {
            Instance.balanceLabel.color = Instance.balancePositiveColor;
        }
    }

    public void SetTip()
    {
        // The integer Random.Range excludes its upper bound, so this picks tip_1 through
        // tip_amountOfTips. With amountOfTips set to 3, the key is tip_1, tip_2 or tip_3.
        tipLabel.text = ScriptLocalization.Get("tip/tip_" + UnityEngine.Random.Range(1, GameManager.Instance.amountOfTips+1), false);
    }

    public void OpenEscMenu()
    {
        WorldEventHandler.PauseGame.Start(0f);
    }

    public void ShowRandomLoadingImages()
    {
        // Hides every background, then shows one picked uniformly and snaps it to its pixel size.
        int amount = loadingBackgrounds.Length;
        for (int i = 0; i < amount; i++)
        {
            loadingBackgrounds[i].SetActive(false);
        }
        int rand = UnityEngine.Random.Range(0, amount);
        loadingBackgrounds[rand].SetActive(true);
        NGUITools.MakePixelPerfect(loadingBackgrounds[rand].transform);
    }

    public void LoadGame(string saveGameName, bool fromMainMenu)
    {
        // Resets speed and pause before loading, because the method can also be called with
        // fromMainMenu false.
        Time.timeScale = 1f;
        GameManager.GameSpeed = GameSpeed.Play;
        LoadingGame = true;
        WorldEventHandler.PauseGame.Stop(0f);

        // These buses stay muted until GenerateMapComplete unmutes them.
        MasterAudio.MuteBus("Effect");
        MasterAudio.MuteBus("Ambient");

        // Cleared so Update does not finish this load before the delayed callback below raises the
        // flag.
        MapGenerationComplete = false;
        
        SetTip();
        ShowRandomLoadingImages();

        loadingScreenGameObject.SetActive(true);
        mainMenuRoot.SetActive(false);
        ingameGameObject.SetActive(true);

        WorldEventHandler.HideInfo.Start(0f);
        GUIWindows.Instance.ToggleBuildings(true);

        // Timeline: 0.5 s to leave editor mode and enable the level, then 1 s to the save load. On
        // success, 6 s later the completion flag is raised. Update then calls GenerateMapComplete
        // once preloading stops. On failure, MenuManager is told and the flag stays false.
        vp_Timer.In(0.5f, () =>
        {
            WorldEventHandler.EditorMode.Set(false);
            levelRoot.SetActive(true);

            vp_Timer.In(1f, () =>
            {
                bool success = true;
                // The exception is caught and logged, so a broken save takes the failure branch
                // instead of ending the timer callback.
                try
                {
                    LoadSaveManager.LoadGame(saveGameName);
                }
                catch (Exception e)
                {
                    success = false;
                    Debug.LogError(e);
                }

                if (success)
                {
                    vp_Timer.In(6f, () =>
                    {
                        MapGenerationComplete = true;
                        PoolManagerLoader.PrefabsPerFrame = 10;
                    });
                }
                else
                {
                    MenuManager.Instance.LoadGameFailed(fromMainMenu);
                }
            });
        });
    }

    public void GenerateNewMap(UIInput input)
    {
        Time.timeScale = 1f;
        GameManager.GameSpeed = GameSpeed.Play;
        // The game is reset first. LoadingGame is false, so StartGame later treats this as a new
        // map.
        GameManager.ResetGame();
        LoadingGame = false;
        MapGenerationComplete = false;
        
        MasterAudio.MuteBus("Effect");
        MasterAudio.MuteBus("Ambient");
        
        // Timeline: after 0.1 s, editor mode is turned off, the level is enabled and spring
        // starts. 0.5 s later the seed is read and generation begins. This method never raises
        // MapGenerationComplete itself.
        vp_Timer.In(0.1f, () =>
        {
            WorldEventHandler.EditorMode.Set(false);
            levelRoot.SetActive(true);

            GameWeather.StartSeason(GameWeather.Season.Spring);

            vp_Timer.In(0.5f, () =>
            {
                // Non-numeric or empty text falls back to the tick count, written back as PreviewMap
                // does, so the field shows a seed that reproduces the map.
                int seed;
                if (!int.TryParse(input.value, out seed))
                {
                    seed = Environment.TickCount;
                    input.value = seed.ToString();
                }
                // Leading or trailing spaces still parse, so " 42 " gives 42. "4.2" or a number
                // beyond the int range fails and takes the fallback.
                ProceduralMap.Instance.GenerateAll(seed);
            });
        });
    }

    /// <summary>
    /// Shared finish for loads and new maps. The pickers and build menu are rebuilt before the game
    /// starts. The loading screen hides and StartGame runs only after two 0.1 s steps. The music
    /// and audio buses switch at once.
    /// </summary>
    void GenerateMapComplete()
    {
        Time.timeScale = 1f;
        TopOverview.ResetSpeedButtons();
        SetupResourcePicker();
        SetupBuildBuildingGUI();
        newPaperRoot.SetActive(false);
        mainMenuRoot.SetActive(false);
        ingameGameObject.SetActive(true);
        TutorialManager.ShowTutorial(TutorialPage.CameraMovement, false);
        MapController.BrushAll();
        ClusterCamera.Reset();
        // Cleared so Update does not call this method again on the next frame.
        MapGenerationComplete = false;

        // ToggleBuildings is called with false, then with true 0.1 s later, just before the
        // loading screen is hidden and the game starts.
        vp_Timer.In(0.1f, () =>
        {
            GUIWindows.Instance.ToggleBuildings(false);
            WorldEventHandler.HideInfo.Start(0f);

            vp_Timer.In(0.1f, () =>
            {
                GUIWindows.Instance.ToggleBuildings(true);
                loadingScreenGameObject.SetActive(false);
                ShowSmallLoadingDrum(false);
                GameManager.StartGame(LoadingGame);
            });
        });

        MasterAudio.StopPlaylist("MenuController");
        MasterAudio.StartPlaylist("IngameController", "Ingame");
        MasterAudio.UnmuteBus("Effect", true);
        MasterAudio.UnmuteBus("Ambient", true);
        // Time.timeScale was set to 1 at the top, so the effect bus pitch becomes 1.
        MasterAudio.ChangeBusPitch("Effect", Time.timeScale);
    }

    #region ResourcePicker

    /// <summary>
    /// Destroys the slots from the previous game, then adds a slot for each type with showInPicker
    /// set. The grid re-lays itself out on its next update through repositionNow. The sale picker
    /// is then rebuilt with the same filter.
    /// </summary>
    void SetupResourcePicker()
    {
        foreach (var resourcePicker in resourcePickers)
        {
            Destroy(resourcePicker.gameObject);
        }
        resourcePickers.Clear();

        foreach (var type in GameResources.GetAllTypes())
        {
            if (!type.showInPicker)
                continue;

            // AddChild parents the new slot under the grid. The prefab must carry a
            // WoodenSlotItem, which is rendered blank with the type's icon.
            GameObject slot = NGUITools.AddChild(resourcePickerGrid.gameObject, woodenSlotPrefab);
            var slotItem = slot.GetComponent<WoodenSlotItem>();
            slotItem.RenderBlankWood(type.SpriteIcon);

            var resourcePicker = slot.AddComponent<ResourcePicker>();
            resourcePicker.resourceType = type;
            resourcePicker.slot = slotItem;
            resourcePickers.Add(resourcePicker);
        }

        resourcePickerGrid.repositionNow = true;
        NGUITools.MakePixelPerfect(resourcePickerGrid.transform.parent);

        // Uses the same showInPicker filter, so both pickers cover the same set of types.
        SetupResourceSalePicker();
    }

    void SetupResourceSalePicker()
    {
        foreach (var resourcePicker in resourceSalePickers)
        {
            Destroy(resourcePicker.gameObject);
        }
        resourceSalePickers.Clear();

        foreach (var type in GameResources.GetAllTypes())
        {
            if (!type.showInPicker)
                continue;

            GameObject slot = NGUITools.AddChild(resourceSalePickerGrid.gameObject, woodenSaleSlotPrefab);
            var saleItem = slot.GetComponent<SalePickerItem>();
            saleItem.RenderSaleAmount(type.SpriteIcon);

            var resourcePicker = slot.AddComponent<ResourcePicker>();
            resourcePicker.resourceType = type;
            resourcePicker.slot = saleItem;
            resourceSalePickers.Add(resourcePicker);
        }

        resourceSalePickerGrid.repositionNow = true;
        NGUITools.MakePixelPerfect(resourceSalePickerGrid.transform.parent);
    }

    #region ResourcePicker

    /// <summary>
    /// In NGUI, touch ID -1 is the left mouse button, so only a left click opens the picker, and
    /// only while it is closed.
    /// </summary>
    protected virtual bool CanStart_ResourcePicker()
    {
        if (UICamera.currentTouchID != -1) return false;
        if (resourcePickerGameobject.activeInHierarchy) return false;

        return true;
    }

    /// <summary>
    /// The picker closes only while it is open and the pointer is not over its background, so
    /// clicks on the panel keep it open.
    /// </summary>
    protected virtual bool CanStop_ResourcePicker()
    {
        if (!resourcePickerGameobject.activeInHierarchy) return false;
        if (UICamera.hoveredObject == resourcePickerBackground.gameObject) return false;

        return true;
    }

    /// <summary>
    /// The event argument must be a WoodenSlotItem, or the cast throws. Each picker gets the shared
    /// type and building and that slot, then refreshes through CheckStatus. Every picker counts
    /// towards the row total.
    /// </summary>
    protected virtual void OnStart_ResourcePicker()
    {
        var slotItem = (WoodenSlotItem)WorldEventHandler.ResourcePicker.Argument;

        int resources = 0;
        foreach (var resourcePicker in resourcePickers)
        {
            resourcePicker.type = ResourcePickerType;
            resourcePicker.building = ResourcePickerBuilding;
            resourcePicker.sendObject = slotItem;
            resourcePicker.CheckStatus();
            resources += 1;
        }

        // Five columns, 60 units per row plus 11 of padding. For example, 12 resources give
        // ceil(12/5) = 3 rows and a height of 3*60+11 = 191. No resources give 11.
        int columns = 5;
        int rows = Mathf.CeilToInt(resources/(float) columns);

        float height = (rows * 60f) + 11f;

        resourcePickerBackground.height = (int) height;

        if (uiCamera != null)
        {
            // Converts the mouse position to viewport 0..1. dynamic is screen pixels per parent
            // unit. offsetSize is the panel size plus a margin of 32 by 10, as a viewport
            // fraction. Example on a 1920x1080 screen with dynamic 1 and a 300x191 panel: offset
            // (0.173, 0.186). A click at (1900,50) gives viewport (0.990,0.046), which clamps to
            // (0.827,0.186) so the panel stays on screen.
            var arrowSize = resourcePickerBackground.localSize;
            Vector3 clickPosition = Input.mousePosition;
            clickPosition.x = Mathf.Clamp01(clickPosition.x/Screen.width);
            clickPosition.y = Mathf.Clamp01(clickPosition.y/Screen.height);

            var parentScale = resourcePickerGameobject.transform.parent.lossyScale;
            var camHeight = uiCamera.orthographicSize / parentScale.y;
            float maxY = Screen.height*0.5f;
            float dynamic = maxY/camHeight;
            var offsetSize = new Vector2(dynamic*(arrowSize.x + 32)/Screen.width, dynamic*(arrowSize.y + 10)/Screen.height);

            clickPosition.x = Mathf.Min(clickPosition.x, 1 - offsetSize.x);
            clickPosition.y = Mathf.Max(clickPosition.y, offsetSize.y);

            resourcePickerGameobject.transform.position = uiCamera.ViewportToWorldPoint(clickPosition);

            // After placing the panel in world space, shifts it up by half its height less 10 in
            // local units. Then rounds to whole units so the widgets land on whole pixels.
            clickPosition = resourcePickerGameobject.transform.localPosition;
            clickPosition.y += arrowSize.y/2f - 10f;
            clickPosition.x = Mathf.Round(clickPosition.x);
            clickPosition.y = Mathf.Round(clickPosition.y);
            resourcePickerGameobject.transform.localPosition = clickPosition;
        }

        resourcePickerGameobject.SetActive(true);
    }

    /// <summary>
    /// Drops the references to the building and slot, then hides the panel.
    /// </summary>
    protected virtual void OnStop_ResourcePicker()
    { 
        foreach (var resourcePicker in resourcePickers)
        {
            resourcePicker.building = null;
            resourcePicker.sendObject = null;
        }

        resourcePickerGameobject.SetActive(false);
    }
    #endregion

    #region ResourceSalePicker
    protected virtual bool CanStart_ResourceSalePicker()
    {
        if (UICamera.currentTouchID != -1) return false;
        if (resourceSalePickerGameobject.activeInHierarchy) return false;

        return true;
    }

    protected virtual bool CanStop_ResourceSalePicker()
    {
        if (!resourceSalePickerGameobject.activeInHierarchy) return false;
        if (UICamera.hoveredObject == resourceSalePickerBackground.gameObject) return false;

        return true;
    }

    /// <summary>
    /// In Buy mode, types that are not buyable are hidden and not counted. A later opening
    /// reactivates slots that were hidden earlier. Rows use 68 units plus 31 of padding, so 7 shown
    /// types give 2 rows and 2*68+31 = 167.
    /// </summary>
    protected virtual void OnStart_ResourceSalePicker()
    {
        var slotItem = (WoodenSlotItem)WorldEventHandler.ResourceSalePicker.Argument;

        int resources = 0;
        foreach (var resourcePicker in resourceSalePickers)
        {
            if (ResourcePickerType == global::ResourcePickerType.Buy && !resourcePicker.resourceType.buyable)
            {
                resourcePicker.gameObject.SetActive(false);
                continue;
            }
            if(!resourcePicker.gameObject.activeSelf)
                resourcePicker.gameObject.SetActive(true);

            resourcePicker.type = ResourcePickerType;
            resourcePicker.building = ResourcePickerBuilding;
            resourcePicker.sendObject = slotItem;
            resourcePicker.CheckSaleStatus();
            resources += 1;
        }

        int columns = 5;
        int rows = Mathf.CeilToInt(resources / (float)columns);

        float height = (rows * 68f) + 31f;

        resourceSalePickerBackground.height = (int)height;

        if (uiCamera != null)
        {
            var arrowSize = resourceSalePickerBackground.localSize;
            Vector3 clickPosition = Input.mousePosition;
            clickPosition.x = Mathf.Clamp01(clickPosition.x / Screen.width);
            clickPosition.y = Mathf.Clamp01(clickPosition.y / Screen.height);

            var parentScale = resourceSalePickerGameobject.transform.parent.lossyScale;
            var camHeight = uiCamera.orthographicSize / parentScale.y;
            float maxY = Screen.height * 0.5f;
            float dynamic = maxY / camHeight;
            var offsetSize = new Vector2(dynamic * (arrowSize.x + 32) / Screen.width, dynamic * (arrowSize.y + 10) / Screen.height);

            clickPosition.x = Mathf.Min(clickPosition.x, 1 - offsetSize.x);
            clickPosition.y = Mathf.Max(clickPosition.y, offsetSize.y);

            resourceSalePickerGameobject.transform.position = uiCamera.ViewportToWorldPoint(clickPosition);

            clickPosition = resourceSalePickerGameobject.transform.localPosition;
            clickPosition.y += arrowSize.y / 2f - 10f;
            clickPosition.x = Mathf.Round(clickPosition.x);
            clickPosition.y = Mathf.Round(clickPosition.y);
            resourceSalePickerGameobject.transform.localPosition = clickPosition;
        }

        resourceSalePickerGameobject.SetActive(true);
        // Repositions right after activation so the grid lays out the slots this opening enabled
        // or hid.
        resourceSalePickerGrid.Reposition();
    }

    protected virtual void OnStop_ResourceSalePicker()
    {
        foreach (var resourcePicker in resourceSalePickers)
        {
            resourcePicker.building = null;
            resourcePicker.sendObject = null;
        }

        resourceSalePickerGameobject.SetActive(false);
    }
    #endregion
    #endregion

    #region Building Tab

    /// <summary>
    /// Destroys the old tabs and items, then makes one tab per building tab with icon and paper
    /// sprites. Next comes one wooden slot per building shown in the build menu, in a fixed sort
    /// order. The first tab is selected and pixel snapping is delayed by 0.5 s.
    /// </summary>
    void SetupBuildBuildingGUI()
    {
        #region Cleanup

        foreach (var buildingGUI in buildingTabGUIs)
        {
            Destroy(buildingGUI.gameObject);
        }
        buildingTabGUIs.Clear();

        foreach (var buildingItem in buildingItems)
        {
            Destroy(buildingItem.gameObject);
        }
        buildingItems.Clear();
        #endregion

        #region BuildingTabs 
        foreach (var buildingTab in GameBuildingTabs.GetAllTabs())
        {
            GameObject buildingTabObject = NGUITools.AddChild(buildingTabsGrid.gameObject, buildingTabGridItem);
            BuildingTabItemGUI tabItem = buildingTabObject.GetComponent<BuildingTabItemGUI>();
            buildingTabGUIs.Add(tabItem);
            tabItem.buildingTab = buildingTab;

            // Child sprites are matched by GameObject name, inactive ones included. Sprites with
            // any other name keep their prefab settings.
            UISprite[] sprites = buildingTabObject.GetComponentsInChildren<UISprite>(true);
            foreach (var sprite in sprites)
            {
                if (sprite.name == "Icon")
                {
                    // Sizes the sprite to the atlas entry's stored width and height.
                    UISpriteData spriteInform = sprite.atlas.GetSprite(buildingTab.Icon);
                    sprite.spriteName = buildingTab.Icon;
                    sprite.width = spriteInform.width;
                    sprite.height = spriteInform.height;
                }
                else if (sprite.name == "SlicedSprite" || sprite.name == "Highlight")
                {
                    UISpriteData spriteInform = sprite.atlas.GetSprite(buildingTab.PaperSprite);
                    sprite.spriteName = buildingTab.PaperSprite;
                    sprite.width = spriteInform.width;
                    sprite.height = spriteInform.height;
                }
            }

            NGUITools.MakePixelPerfect(tabItem.iconSprite.transform);

            buildingTabsGrid.AddChild(buildingTabObject.transform);
        }
        #endregion

        #region BuildingItems

        var allBuildings = GameBuildings.GetAllBuildings().ToList();
        // Sorts by population tier orderIdx, then by the required amount, then by position in
        // GameBuildings.gb.buildingTypes. Two buildings with the same tier and amount keep their
        // array order. A type missing from the array gets -1 and sorts ahead of its ties.
        allBuildings = allBuildings.OrderBy(x => x.requiredPopulation.population.orderIdx).ThenBy(x => x.requiredPopulation.amount).ThenBy(x => Array.IndexOf(GameBuildings.gb.buildingTypes, x)).ToList();
        foreach (var buildingType in allBuildings)
        {
            if (!buildingType.Template.showInBuildMenu)
                continue;

            GameObject slot = NGUITools.AddChild(buildingItemsTable.gameObject, woodenSlotPrefab);
            var slotItem = slot.GetComponent<WoodenSlotItem>();
            var buildBuildingItem = slot.AddComponent<BuildBuildingItem>();
            // transform.Find with a plain name searches only direct children, so the slot prefab
            // needs a child named particle_newbuilding.
            buildBuildingItem.glowParticle = slot.transform.Find("particle_newbuilding").gameObject;
            buildBuildingItem.buildingType = buildingType;
            buildBuildingItem.slotItem = slotItem;
            // Links the item to the first tab GUI holding its tab. If none matches, tabItem stays
            // unset.
            foreach (var bgui in buildingTabGUIs)
            {
                if (buildBuildingItem.buildingType.Tab == bgui.buildingTab)
                {
                    buildBuildingItem.tabItem = bgui;
                    break;
                }
            }

            buildBuildingItem.Render();
            buildingItems.Add(buildBuildingItem);
        }

        ChangeBuildingTab(GameBuildingTabs.GetAllTabs()[0]);

        // Snapping waits 0.5 s, and the tab grid re-lays itself out on its next update.
        vp_Timer.In(0.5f, () =>
        {
            PixelPerfectTheBuildingTabs();
        });

        buildingTabsGrid.repositionNow = true;
        #endregion
    }

    /// <summary>
    /// Linear search. Returns null for a type that has no slot, such as one left out of the build
    /// menu.
    /// </summary>
    public static BuildBuildingItem GetBuildingItemSlot(BuildingType type)
    {
        for (int i = 0; i < Instance.buildingItems.Count; i++)
        {
            if (Instance.buildingItems[i].buildingType == type)
            {
                return Instance.buildingItems[i];
            }
        }
        return null;
    }

    private void PixelPerfectTheBuildingTabs()
    {
        foreach (var tab in buildingTabsGrid.GetChildList())
        {
            UISprite[] sprites = tab.GetComponentsInChildren<UISprite>(true);
            foreach (var sprite in sprites)
            {
                NGUITools.MakePixelPerfect(sprite.transform);
            }
        }
        NGUITools.MakePixelPerfect(buildingItemsTable.transform);
        buildingItemsTable.Reposition();
    }

    public void UpdateBuildingItems()
    {
        // Calls each item's Update from here instead of leaving it to the engine.
        for (int i = 0; i < buildingItems.Count; i++)
        {
            buildingItems[i].Update();
        }
    }

    /// <summary>
    /// The chosen tab draws on top at depths 19/20, the others below at 17/18. Only items of that
    /// tab stay active, then the table re-lays itself out and snaps to pixels.
    /// </summary>
    public static void ChangeBuildingTab(BuildingTab toTab)
    {
        for (int i = 0; i < Instance.buildingTabGUIs.Count; i++)
        {
            if (Instance.buildingTabGUIs[i].buildingTab == toTab)
            {
                Instance.buildingTabGUIs[i].backgroundSprite.depth = 19;
                Instance.buildingTabGUIs[i].iconSprite.depth = 20;
            }
            else
            {
                Instance.buildingTabGUIs[i].backgroundSprite.depth = 17;
                Instance.buildingTabGUIs[i].iconSprite.depth = 18;
            }
        }

        for (int i = 0; i < Instance.buildingItems.Count; i++)
        {
            if (Instance.buildingItems[i].buildingType.Tab == toTab)
            {
                Instance.buildingItems[i].gameObject.SetActive(true);
            }
            else
            {
                Instance.buildingItems[i].gameObject.SetActive(false);
            }
        }

        Instance.buildingItemsTable.Reposition();
        NGUITools.MakePixelPerfect(Instance.buildingItemsTable.transform);
    }
    #endregion

    public void UnPauseFromGUIElement()
    {
        WorldEventHandler.PauseGame.TryStop(true);
    }

    public void GoToMiniMapTarget()
    {
        #region icon position
        // Builds the minimap's screen rectangle from its lower-left corner and widget size.
        Bounds iconBounds = NGUIMath.CalculateAbsoluteWidgetBounds(miniMapSprite.transform);
        Vector3 iconScreenPosition = UICamera.mainCamera.WorldToScreenPoint(iconBounds.min);
        Rect iconScreenFrame = new Rect(iconScreenPosition.x, iconScreenPosition.y,
            (int)miniMapSprite.localSize.x, (int)miniMapSprite.localSize.y);
        #endregion

        // The click becomes a fraction of the minimap, and that fraction is mapped onto the
        // terrain's x and z. Example: a map at (100,50) sized 200x200, a click at (150,150) and a
        // terrain of 1000x1000 give xPerc 0.25 and yPerc 0.5. The camera then goes to
        // (250,10,500). Clicks outside the map are clamped to the terrain edges.
        float xPerc = (Input.mousePosition.x - iconScreenFrame.x) / iconScreenFrame.width;
        float yPerc = (Input.mousePosition.y - iconScreenFrame.y) / iconScreenFrame.height;

        Vector3 worldSize = Terrain.activeTerrain.terrainData.size;
        float newX = Mathf.Clamp(worldSize.x * xPerc, 0f, worldSize.x);
        float newZ = Mathf.Clamp(worldSize.z * yPerc, 0f, worldSize.z);
        CameraController.GoTo(new Vector3(newX, 10f, newZ));
    }
}
