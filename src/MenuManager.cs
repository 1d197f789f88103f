/*
 * Drives the title menu, the pause (escape) menu and the pause state. OnStart_PauseGame is allowed
 * only once a game has started. It clears the selection and open tools, shows the escape menu,
 * almost freezes time and swaps game audio for menu music. OnStop_PauseGame reverses this and
 * restores the saved time scale. The Go* methods switch which panels are active, NewGame and the
 * option handlers read and write settings on GameManager, and QuitGame resets time, audio and the
 * game before returning to the title menu.
 */
using UnityEngine;
using DarkTonic.MasterAudio;

public class MenuManager : BaseClass
{
    public static MenuManager Instance;

    public GameObject darkBackground;
    public GameObject mainRoot;
    public GameObject mainMenuRoot;
    public GameObject settingsRoot;

    public GameObject mainMenuLabelsRoot;
    public GameObject mainEscMenuLabelsRoot;

    public UIToggle newGameToggleComp;
    public UIToggle loadGameToggleComp;
    public UIToggle escLoadGameToggleComp;

    public GameObject mapOptionsRoot;

    public UILabel difficultyLabel;
    public UIToggle aggrAnimalsToggle;
    public UIToggle banditsToggle;
    public UIToggle indiansToggle;
    public UIToggle wildBreedToggle;

    public GameObject generateMapRoot;
    public GameObject loadGameRoot;

    public GameObject settingsBackBtn;
    public GameObject settingsEscBackBtn;
    public GameObject quitGameQuestion;

    //objects
    public SettingsManager settingsManager;
    public LoadSaveManager loadSaveManager;

	/// <summary>
	/// Time scale saved when pausing so that OnStop_PauseGame can restore it; QuitGame resets it to
	/// 1.
	/// </summary>
	public static float BeforePauseTimeScale;


    void Awake()
    {
        // Static access point; a later Awake replaces it.
        Instance = this;
    }

    //pause game
    protected bool CanStart_PauseGame()
    {
        // Pausing is refused until GameManager.GameStarted is set.
        if (!GameManager.GameStarted)
            return false;

        return true;
    }

    protected void OnStart_PauseGame()
    {
        //Remove all map selection lines
        MapController.Instance.RemoveMiniBorderLines();
        MapController.Instance.RemoveBigBorderLines();

        UIController.ShowUI();//show the ui when paused
        // Captured before the time scale is changed below, so the running speed survives the
        // pause, including 0 when the game was stopped.
        BeforePauseTimeScale = Time.timeScale;
        InputController.SelectedEntities.Clear();
        WorldEventHandler.HideInfo.Start();
        WorldEventHandler.HideBuildingProfile.Start();
        WorldEventHandler.HideCreatureProfile.Start();
        WorldEventHandler.HideUnitProfile.Start();
        WorldEventHandler.HideUnitProfile.Start();
        WorldEventHandler.ChooseEntity.TryStop(true);
        WorldEventHandler.ChooseDeleteBuilding.TryStop(true);
        WorldEventHandler.Rotate.TryStop(true);
        WorldEventHandler.RotateCamera.TryStop(true);
        WorldEventHandler.ResourcePicker.TryStop(true);
        WorldEventHandler.ResourceSalePicker.TryStop(true);        
        GoToEscMainMenu();
        // A tiny nonzero scale rather than 0; OnStop_PauseGame treats exactly this value as not a
        // real speed.
        Time.timeScale = 0.0001f;
        MasterAudio.PlaySoundAndForget("Button_Click");
        MasterAudio.PauseBus("Effect");
        MasterAudio.PauseBus("Ambient");
        MasterAudio.PausePlaylist("IngameController");
        MasterAudio.StartPlaylist("MenuController", "Menu");
    }

    protected void OnStop_PauseGame()
    {
        GUIManager.Instance.mainMenuRoot.SetActive(false);
        GUIManager.Instance.ingameGameObject.SetActive(true);
        // If the saved scale equals the pause value itself, play resumes at normal speed 1 instead
        // of staying frozen.
        Time.timeScale = (BeforePauseTimeScale != 0.0001f) ? BeforePauseTimeScale : 1f;
        TopOverview.SetSpeedBtn(Time.timeScale);
        // A saved scale of 0, meaning the game was stopped before pausing, also resets the speed
        // buttons.
        if (BeforePauseTimeScale == 0f) TopOverview.ResetSpeedButtons();
        MasterAudio.PlaySoundAndForget("Button_Click");
        MasterAudio.UnpauseBus("Effect");
        MasterAudio.UnpauseBus("Ambient");
        MasterAudio.UnmuteBus("Effect");
        MasterAudio.UnmuteBus("Ambient");
        // Effect pitch follows the restored speed, e.g. a scale of 2 plays effects at pitch 2.
        MasterAudio.ChangeBusPitch("Effect", Time.timeScale);
        MasterAudio.StopPlaylist("MenuController");
        MasterAudio.UnpausePlaylist("IngameController");
    }

    public void ToggleAggrAnimals(UIToggle toggle)
    {
        GameManager.Instance.AgressiveAnimals = toggle.value;
    }

    public void ToggleBandits(UIToggle toggle)
    {
        GameManager.Instance.Bandits = toggle.value;
    }

    public void ToggleIndians(UIToggle toggle)
    {
        GameManager.Instance.Indians = toggle.value;
    }

    public void ToggleWildBreed(UIToggle toggle)
    {
        GameManager.Instance.WildAnimalsBreed = toggle.value;
    }

    public void GoToEscMainMenu()
    {
        GUIManager.Instance.ingameGameObject.SetActive(false);
        GUIManager.Instance.loadingScreenGameObject.SetActive(false);

        mainRoot.SetActive(true);
        mainRoot.transform.localPosition = Vector3.zero;

        // The escape variant shows the in-game label set instead of the title labels; GoToMainMenu
        // does the opposite.
        mainMenuLabelsRoot.SetActive(false);
        mainEscMenuLabelsRoot.SetActive(true);

        darkBackground.SetActive(false);

        settingsRoot.SetActive(false);

        generateMapRoot.SetActive(false);
        mapOptionsRoot.SetActive(false);
        loadGameRoot.SetActive(false);

        mainMenuRoot.SetActive(true);

        escLoadGameToggleComp.value = false;
    }

    public void GoToMainMenu()
    {
        GUIManager.Instance.ingameGameObject.SetActive(false);
        GUIManager.Instance.loadingScreenGameObject.SetActive(false);

        mainRoot.SetActive(true);
        mainRoot.transform.localPosition = Vector3.zero;

        mainMenuLabelsRoot.SetActive(true);
        mainEscMenuLabelsRoot.SetActive(false);

        darkBackground.SetActive(false);

        settingsRoot.SetActive(false);

        generateMapRoot.SetActive(false);
        mapOptionsRoot.SetActive(false);
        loadGameRoot.SetActive(false);

        mainMenuRoot.SetActive(true);

        newGameToggleComp.value = false;
        loadGameToggleComp.value = false;
    }

    public void GoToSettingsMainMenu()
    {
        GoToSettingsMenu();
        // Settings are shown first, then the back button matching the menu it came from is
        // enabled.
        settingsBackBtn.SetActive(true);
        settingsEscBackBtn.SetActive(false);
    }

    public void GoToSettingsEscMenu()
    {
        GoToSettingsMenu();
        settingsBackBtn.SetActive(false);
        settingsEscBackBtn.SetActive(true);
    }

    public void GoToSettingsMenu()
    {
        mainRoot.SetActive(true);
        GUIManager.Instance.loadingScreenGameObject.SetActive(false);
        darkBackground.SetActive(false);

        mainMenuRoot.SetActive(false);

        mainMenuLabelsRoot.SetActive(true);
        mainEscMenuLabelsRoot.SetActive(false);

        settingsRoot.SetActive(true);
        // Settings always open on the video tab, with its toggle checked to match.
        settingsManager.SettingsVideo();
        settingsManager.settingsVideoToggleComp.value = true;
    }

    public void NewGame()
    {
        mapOptionsRoot.SetActive(true);

        // The label key is built from the lowercased enum name, e.g. Hard gives
        // "menu/difficulty/hard".
        difficultyLabel.text = I2.Loc.ScriptLocalization.Get("menu/difficulty/" + GameManager.Instance.Difficulty.ToString().ToLower());

        // The toggles are loaded from the current GameManager options so the panel shows earlier
        // choices; the Toggle* handlers write changes back.
        aggrAnimalsToggle.Set(GameManager.Instance.AgressiveAnimals, true);
        banditsToggle.Set(GameManager.Instance.Bandits, true);
        indiansToggle.Set(GameManager.Instance.Indians, true);
        wildBreedToggle.Set(GameManager.Instance.WildAnimalsBreed, true);

        generateMapRoot.SetActive(false);
        loadGameRoot.SetActive(false);

        darkBackground.SetActive(true);

        loadGameToggleComp.value = false;
    }

    public void GenerateMap()
    {
        generateMapRoot.SetActive(true);
        mapOptionsRoot.SetActive(false);
        loadGameRoot.SetActive(false);

        darkBackground.SetActive(true);

        loadGameToggleComp.value = false;
    }

    public void NextDifficulty()
    {
        // Stops at Hard. Incrementing the integer relies on the enum values from Easy to Hard
        // being consecutive.
        if (GameManager.Instance.Difficulty == DifficultyMode.Hard)
            return;

        int val = (int)GameManager.Instance.Difficulty;
        val++;

        GameManager.Instance.Difficulty = (DifficultyMode)val;

        difficultyLabel.text = I2.Loc.ScriptLocalization.Get("menu/difficulty/" + GameManager.Instance.Difficulty.ToString().ToLower());
    }

    public void PreviousDifficulty()
    {
        // Stops at Easy, the reverse of NextDifficulty.
        if (GameManager.Instance.Difficulty == DifficultyMode.Easy)
            return;

        int val = (int)GameManager.Instance.Difficulty;
        val--;

        GameManager.Instance.Difficulty = (DifficultyMode)val;

        difficultyLabel.text = I2.Loc.ScriptLocalization.Get("menu/difficulty/" + GameManager.Instance.Difficulty.ToString().ToLower());
    }

    public void LoadGame()
    {
        generateMapRoot.SetActive(false);
        mapOptionsRoot.SetActive(false);
        loadGameRoot.SetActive(true);

        darkBackground.SetActive(true);

        newGameToggleComp.value = false;

        loadSaveManager.ShowLoad();
    }

    // Send to main menu while destroying the game
    public void LoadGameFailed(bool mainMenu = true)
    {
        // Game views are hidden first, then QuitGame tears the game down and goes to the title
        // menu before the load panel is reopened.
        GUIManager.Instance.ingameGameObject.SetActive(false);
        GUIManager.Instance.levelRoot.SetActive(false);

        QuitGame();
        // Send to the load menu and send out an error message.
        LoadGame();
        // Checks the load toggle only if it is not already on, then shows the localized failure
        // text.
        if (!loadGameToggleComp.value)
            loadGameToggleComp.Set(true, true);
        LoadSaveManager.ShowError(I2.Loc.ScriptLocalization.Get("menu/load_failure"));
    }

    public void ContinueGame()
    {
        // Border lines removed when pausing are flagged for redrawing before the pause is stopped.
        MapController.RefreshBorderOverNextFrame = true;   
        WorldEventHandler.PauseGame.Stop();
    }

    public void AskQuitGame()
    {
        quitGameQuestion.SetActive(true);
    }

    public void QuitGame()
    {
        // Speed is reset here so the next game starts at normal pace, whatever the speed was at
        // quit.
        BeforePauseTimeScale = 1f;
        Time.timeScale = 1f;
        GameManager.GameSpeed = GameSpeed.Play;
		#pragma warning disable CS0618 // Type or member is obsolete
        MasterAudio.StopMixer();
		#pragma warning restore CS0618 // Type or member is obsolete
        quitGameQuestion.SetActive(false);
        GUIManager.Instance.loadingScreenGameObject.SetActive(false);
        WorldEventHandler.PauseGame.Stop();
        GoToMainMenu();
        GameManager.ResetGame();

        // vp_Timer runs this callback one second later, so the level root is hidden after a delay
        // rather than at once.
        vp_Timer.In(1f, delegate () {
            GUIManager.Instance.levelRoot.SetActive(false);
        });

        // Cleared after the reset, so CanStart_PauseGame refuses to pause on the title menu.
        GameManager.GameStarted = false;

        MasterAudio.PausePlaylist("IngameController");
        MasterAudio.StartPlaylist("MenuController", "Menu");
    }

    public void DontQuitGame()
    {
        quitGameQuestion.SetActive(false);
    }

    public void EscLoadGame()
    {
        generateMapRoot.SetActive(false);
        mapOptionsRoot.SetActive(false);
        loadGameRoot.SetActive(true);

        darkBackground.SetActive(true);

        // Unlike LoadGame, this opens the combined save and load view and leaves the new-game
        // toggle as it is.
        loadSaveManager.ShowSaveLoad();
    }
}
