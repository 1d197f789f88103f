/*
 * Holds every game setting in static fields and drives the settings menu that edits them, applying
 * values to the screen, quality settings, image effects, audio buses, localization and UI atlases.
 * Awake keeps the usable screen resolutions, then calls LoadSettings and SetResolution.
 * LoadSettings reads resolution and window mode from settings.ini and the other settings from
 * PlayerPrefs. Menu buttons step a static index within fixed bounds, refresh the labels and show
 * an Accept button; the Accept methods then persist the values and apply them. Key rebinding is a
 * small state machine: ChangeKey arms it, OnGUI captures the next key and Update cancels it on
 * Escape. The static methods dereference Instance, so they work only after Awake has run.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using PathologicalGames;
using UnityStandardAssets.ImageEffects;

public class SettingsManager : MonoBehaviour
{
    /// <summary>
    /// Hierarchies re-snapped by MakePixelPerfectAll after SetResolution swaps the UI atlas, so
    /// sprites match the new atlas tier.
    /// </summary>
    public Transform[] pixelPerfectObjects;
    /// <summary>
    /// Tier chosen by SetResolution from the applied width; it stays SD until the first
    /// SetResolution call.
    /// </summary>
    static public TextureAtlas LoadedTextureAtlas = TextureAtlas.SD;
	/// <summary>
	/// Only the replacement of these two reference atlases is changed; the sd, hd and sHd pairs
	/// below are the candidates SetResolution points them at.
	/// </summary>
	public UIAtlas referenceAtlas;
	public UIAtlas referenceLSAtlas;
	public UIAtlas sdAtlas;
	public UIAtlas sdLSAtlas;
	public UIAtlas hdAtlas;
	public UIAtlas hdLSAtlas;
	public UIAtlas sHdAtlas;
	public UIAtlas sHdLSAtlas;
    /// <summary>
    /// Width thresholds for the atlas tiers. SHD is tested first with a strict greater-than, then
    /// HD with greater-or-equal. With thresholds of 1920 and 2560, a width of 1920 gives HD, 2560
    /// gives HD and 3840 gives SHD.
    /// </summary>
    public int hdAtlasWidth;
    public int sHdAtlasWidth;

    public bool disableFullScreen = false;
    public bool disableSetResolution = false;
	/// <summary>
	/// When true, Awake drops resolutions whose aspect-ratio numerator from GetAspectRatio is not
	/// 16, unless they are listed in allowedResolutions.
	/// </summary>
	public bool onlyAllowRatio16 = true;
	/// <summary>
	/// Exceptions to the 16-based ratio filter, matched on width and height only; the refresh rate
	/// is ignored.
	/// </summary>
	public GameResolution[] allowedResolutions;

	public GameObject darkBackground;

	/// <summary>
	/// Tab toggles for the four panels; each Settings* method activates one panel and clears the
	/// other three toggles.
	/// </summary>
	public UIToggle settingsVideoToggleComp;
    public UIToggle settingsAudioToggleComp;
    public UIToggle settingsGameplayToggleComp;
    public UIToggle settingsControlsToggleComp;

    public GameObject settingsVideoRoot;
    public GameObject settingsAudioRoot;
    public GameObject settingsGameplayRoot;
    public GameObject settingsControlsRoot;

    //Gameplay Toggles
    public UIToggle gameplayDisableCloudsToggle;
    public UIToggle gameplayAttackPauseToggle;
    public UIToggle gameplayHideFootpathsToggle;

    /// <summary>
    /// Roots that receive a RefreshTextureAtlasInfo broadcast when SwitchFonts runs.
    /// </summary>
    public Transform[] fontSwitchRoots;

    //Controlls
    public ControlKey[] Keys;

    public UIScrollBar settingsControlsScrollbar;
    public UIGrid settingsControlsGrid;

    public UIScrollBar controlsKeyboardMove;
    public UIScrollBar controlsKeyboardRotate;
    public UIScrollBar controlsMouseMove;
    public UIScrollBar controlsEdgeMove;
    public UIToggle controlsAllowRightClickToggle;
    public UIToggle controlsEdgeScrollToggle;
    public UIToggle controls45DegreeScrollToggle;

    //Gameplay
    public UILabel difficultyLabel;
    public UIToggle aggrAnimalsToggle;
    public UIToggle banditsToggle;
    public UIToggle wildBreedToggle;

    /// <summary>
    /// Accept buttons shown by SettingsVideoChanged and SettingsGameplayChanged while edits are
    /// pending; the restart root is shown by AcceptVideoSettings.
    /// </summary>
    public GameObject settingsVideoAcceptRoot;
    public GameObject settingsGameplayAcceptRoot;
    public GameObject settingsRestartRoot;

    //Video
    public HBAO ambientOcclusionComp;
    public Bloom bloomComp;
    public Antialiasing aaComp;
    public UILabel resolutionLabel;
    public UILabel modeLabel;
    public UILabel vsyncLabel;
    public UILabel shadowQualityLabel;
    public UILabel antiAliasingLabel;
    public UILabel ambientOcclusionLabel;
    public UILabel bloomLabel;
    //Audio
    public UIScrollBar audioTotalBar;
    public UIScrollBar audioMenuBar;
    public UIScrollBar audioMusicBar;
    public UIScrollBar audioIngameMusicBar;
    public UIScrollBar audioFXBar;
    public UIScrollBar audioAmbientBar;
    /// <summary>
    /// Playlist controllers whose volumes are driven by the music bars and stored through their
    /// _playlistVolume field.
    /// </summary>
    public DarkTonic.MasterAudio.PlaylistController menuAudioController;
    public DarkTonic.MasterAudio.PlaylistController ingameAudioController;

    public UILabel languageLabel;
    public UILabel quickSaveLabel;

    /// <summary>
    /// Set first thing in Awake; LoadSettings, SetResolution and LoadQualitySettings read it
    /// without a null check, so they fail if called earlier.
    /// </summary>
    public static SettingsManager Instance;

	/// <summary>
	/// Resolution last applied to the screen. SetResolution calls Screen.SetResolution only when
	/// the pending values differ from these. LoadSettings sets both sets equal, so the
	/// SetResolution call in Awake does not change the resolution.
	/// </summary>
	private static int oldResolutionWidth;
	private static int oldResolutionHeight;
    private static int oldResolutionRate;
	/// <summary>
	/// Pending resolution edited by NextResolution and PreviousResolution and applied by
	/// SetResolution.
	/// </summary>
	private static int resolutionWidth;
	private static int resolutionHeight;
    private static int resolutionRate;

	/// <summary>
	/// Window mode 0 to 3 as labelled in ShowVideoSettings; it stays -1 until LoadSettings reads
	/// the INI value.
	/// </summary>
	private static int modeIdx = -1;
	/// <summary>
	/// 0 or 1, assigned directly to QualitySettings.vSyncCount.
	/// </summary>
	private static int vsync;
	/// <summary>
	/// 0 to 3, mapped to shadow type, distance and resolution in LoadQualitySettings.
	/// </summary>
	private static int shadowQuality;
	/// <summary>
	/// The steppers move between 0 and 3, and LoadSettings clamps the stored value to 0..3.
	/// </summary>
	private static int antiAliasing;
	private static int ambientOcclusion;
	private static int bloom;
	private static int dontPlaySamples;
	/// <summary>
	/// Index into I2 GetAllLanguages(true); it is persisted as the language name, not the index.
	/// </summary>
	private static int languagesIdx;
	/// <summary>
	/// Autosave interval in minutes, stepped between 0 and 60; 0 is shown as off.
	/// </summary>
	public static int quickSaveMinutes;

    /// <summary>
    /// Frame countdown: while above zero, Update runs a full pixel-perfect pass and decrements it,
    /// so the value 2 set by SetResolution gives passes on two consecutive frames.
    /// </summary>
    public static int doPixelPerfect;

    /// <summary>
    /// Resolutions that passed the Awake filter, kept in the order of Screen.resolutions; the
    /// resolution steppers walk this order.
    /// </summary>
    public static Resolution[] ValidResolutions;

    /// <summary>
    /// One shared parser, opened and closed around each read or write of settings.ini.
    /// </summary>
    public static INIParser ini = new INIParser();
    public static IniFile iniFile;

    /// <summary>
    /// True from ChangeKey until OnGUI accepts a key or Escape cancels the change.
    /// </summary>
    public static bool keyChangeInProgress = false;
    private static ControlKeyBindItem controlKeyItemToChange = null;
    private static Event keyEvent;

    private const string settingsFile = "settings.ini";

    /// <summary>
    /// Bind rows spawned by ShowControlsSettings; ClearKeyItems despawns them before the list is
    /// rebuilt.
    /// </summary>
    private static List<ControlKeyBindItem> keyItems = new List<ControlKeyBindItem>();

    /// <summary>
    /// Instance must be assigned before LoadSettings and SetResolution, which reach the inspector
    /// fields through it.
    /// </summary>
    void Awake()
	{
		Instance = this;
        Debug.Log(Application.dataPath);

        var validResList = new List<Resolution>();
        foreach (var res in Screen.resolutions)
        {
            // Anything narrower than 1280 pixels is dropped, whether or not it appears in
            // allowedResolutions.
            if (res.width < 1280)
            {
                continue;
            }
            if(onlyAllowRatio16)
            {
                // The numerator of the reduced ratio: 1920x1080 gives 16 and is kept, while
                // 1280x1024 gives 5 and is kept only if it is listed as allowed.
                int temp = (int)GetAspectRatio(res.width, res.height).x;
                if(temp != 16 && !IsAllowed(res))
                {
                    continue;
                }
            }
            validResList.Add(res);
        }
        ValidResolutions = validResList.ToArray();

        // LoadSettings fills the statics that SetResolution then applies, so this order is
        // required.
        LoadSettings();
		SetResolution();

        // Ends the repeating ambient preview that OnValueAudioAmbient starts while the bar is
        // dragged.
        audioAmbientBar.onDragFinished += OnDragFinishedAudioAmbient;
    }

    /// <summary>
    /// Logged to the player log on every LoadSettings call, so it repeats each time a settings tab
    /// opens.
    /// </summary>
    static void PrintHardware()
    {
        Debug.Log("Hardware:");
        Debug.Log(SystemInfo.operatingSystem);
        Debug.Log(SystemInfo.processorType);
        Debug.Log("RAM: " + SystemInfo.systemMemorySize);
        Debug.Log(SystemInfo.graphicsDeviceName);
        Debug.Log("VRAM: " + SystemInfo.graphicsMemorySize);
        Debug.Log("Hardware end");
    }

    private bool IsAllowed(Resolution res)
    {
        foreach (var allowedRes in allowedResolutions)
        {
            if (allowedRes.width == res.width && allowedRes.height == res.height)
            {
                return true;
            }
        }
        return false;
    }

	/// <summary>
	/// Alt+F1 erases every PlayerPrefs key, including bindings, audio and video levels;
	/// settings.ini is untouched, and the in-memory statics keep their values until the next
	/// LoadSettings.
	/// </summary>
	void Update()
	{
		if (Input.GetKey(KeyCode.LeftAlt) && Input.GetKeyUp(KeyCode.F1))
		{
			PlayerPrefs.DeleteAll();
		}

        // Counted down one pass per frame; see doPixelPerfect.
        if (doPixelPerfect > 0)
        {
            MakePixelPerfectAll();
            doPixelPerfect--;
        }

        //KEY BIND
        if (keyChangeInProgress)
        {
            // Escape is handled here rather than in OnGUI because OnGUI refuses Escape, so Escape
            // can never become a binding.
            if (Input.GetKeyUp(KeyCode.Escape))
            {
                CancelChangeKey();
            }
        }
    }


    /// <summary>
    /// OnGUI can run several times per frame, but only key events during a rebind are acted on. A
    /// key already bound elsewhere, KeyCode.None, Escape and the digit row are ignored, and the
    /// rebind keeps waiting for another key.
    /// </summary>
    void OnGUI()
    {
        keyEvent = Event.current;
        if ((keyEvent != null) && (keyEvent.isKey) && keyChangeInProgress)
        {
            if (keyEvent.keyCode != KeyCode.None && keyEvent.keyCode != KeyCode.Escape && !KeyAlreadyInUse(keyEvent.keyCode))
            {
                if (keyEvent.keyCode == KeyCode.Alpha0 || keyEvent.keyCode == KeyCode.Alpha1 || keyEvent.keyCode == KeyCode.Alpha2 ||
                    keyEvent.keyCode == KeyCode.Alpha3 || keyEvent.keyCode == KeyCode.Alpha4 || keyEvent.keyCode == KeyCode.Alpha5 ||
                    keyEvent.keyCode == KeyCode.Alpha6 || keyEvent.keyCode == KeyCode.Alpha7 || keyEvent.keyCode == KeyCode.Alpha8 ||
                    keyEvent.keyCode == KeyCode.Alpha9)
                {
                    //Ignore numbers
                    return;
                }

                // The new key is stored and written to PlayerPrefs at once; bindings have no
                // Accept step.
                controlKeyItemToChange.cKey.currentKey = keyEvent.keyCode;
                PlayerPrefs.SetString(controlKeyItemToChange.cKey.saveLocation, controlKeyItemToChange.cKey.currentKey.ToString());
                // The same row call that CancelChangeKey uses to leave the edit state, followed by
                // clearing the pending item.
                controlKeyItemToChange.CancelChange();
                keyChangeInProgress = false;
                controlKeyItemToChange = null;
            }
        }
    }

    /// <summary>
    /// Returns true if any binding holds the key. The entry being edited is skipped only when it
    /// already holds that key, so pressing the key it already has is accepted, and the binding
    /// stays the same.
    /// </summary>
    bool KeyAlreadyInUse(KeyCode key)
    {
        foreach(var ckey in Keys)
        {
            //Skip when changing the current key
            if(controlKeyItemToChange != null && controlKeyItemToChange.cKey == ckey && ckey.currentKey == key)
            {
                continue;
            }

            if(ckey.currentKey == key)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Recurses over the whole subtree. ResetSpriteCache runs first so sprites size against the
    /// replacement atlas. Because UpdateAnchors is broadcast at every level, a node at depth d
    /// receives it d+1 times.
    /// </summary>
    void MakePixelPerfect(Transform trans)
    {
        var sprite = trans.GetComponent<UISprite>();
        if(sprite != null)
        {
            sprite.ResetSpriteCache();
        }


        NGUITools.MakePixelPerfect(trans);
        trans.BroadcastMessage("UpdateAnchors", SendMessageOptions.DontRequireReceiver);
        for (int i = 0, imax = trans.childCount; i < imax; ++i)
        {
            MakePixelPerfect(trans.GetChild(i));
        }
    }

    /// <summary>
    /// After re-snapping all roots, it sets MapController.RefreshBorderNextFrame so the map border
    /// is rebuilt on the next frame.
    /// </summary>
    void MakePixelPerfectAll()
    {
        foreach (var trans in Instance.pixelPerfectObjects)
        {
            MakePixelPerfect(trans);
        }
        MapController.RefreshBorderNextFrame = true;
    }

    /// <summary>
    /// Each tab opener reloads from storage first, so unaccepted edits held in the statics are
    /// discarded when switching tabs.
    /// </summary>
    public void SettingsVideo()
	{
        LoadSettings();
        settingsAudioRoot.SetActive(false);
        settingsGameplayRoot.SetActive(false);
        settingsControlsRoot.SetActive(false);
        settingsVideoRoot.SetActive(true);
        darkBackground.SetActive(true);
		settingsAudioToggleComp.value = false;
        settingsGameplayToggleComp.value = false;
        settingsControlsToggleComp.value = false;

        ShowVideoSettings();
        // Hidden after ShowVideoSettings because the values were just reloaded and nothing is
        // pending.
        settingsVideoAcceptRoot.SetActive(false);
	}

	public void SettingsAudio()
	{
        LoadSettings();
        settingsVideoRoot.SetActive(false);
        settingsGameplayRoot.SetActive(false);
        settingsControlsRoot.SetActive(false);
        settingsAudioRoot.SetActive(true);
		darkBackground.SetActive(true);
		settingsVideoToggleComp.value = false;
        settingsGameplayToggleComp.value = false;
        settingsControlsToggleComp.value = false;

        // Run as a coroutine because the bar listeners are detached while the bars are filled,
        // then reattached after a delay.
        StartCoroutine(ShowAudioSettings());
	}

    public void SettingsGameplay()
    {
        LoadSettings();
        settingsVideoRoot.SetActive(false);
        settingsAudioRoot.SetActive(false);
        settingsControlsRoot.SetActive(false);
        settingsGameplayRoot.SetActive(true);
        darkBackground.SetActive(true);
        settingsVideoToggleComp.value = false;
        settingsAudioToggleComp.value = false;
        settingsControlsToggleComp.value = false;

        // Fills labels and toggles from the reloaded values and GameManager.
        ShowGameplaySettings();
    }

    public void SettingsControls()
    {
        LoadSettings();
        settingsVideoRoot.SetActive(false);
        settingsAudioRoot.SetActive(false);
        settingsGameplayRoot.SetActive(false);
        settingsControlsRoot.SetActive(true);
        darkBackground.SetActive(true);
        settingsVideoToggleComp.value = false;
        settingsAudioToggleComp.value = false;
        settingsGameplayToggleComp.value = false;

        ShowControlsSettings();
    }

    /// <summary>
    /// Takes the entry after the current one in ValidResolutions. If the current resolution is the
    /// last entry or is not in the list, nothing changes, but the Accept button is still shown.
    /// </summary>
    public void NextResolution()
	{
		bool nextResIdx = false;
        foreach (var res in ValidResolutions)
		{
			if (nextResIdx)
			{				
                resolutionWidth = res.width;
                resolutionHeight = res.height;
                resolutionRate = res.refreshRate;
				break;
			}

            if (res.width == resolutionWidth && res.height == resolutionHeight && res.refreshRate == resolutionRate)
			{
				nextResIdx = true;
			}
		}

		SettingsVideoChanged();
		ShowVideoSettings();
	}

	/// <summary>
	/// lastResolution starts at the first entry, so at index 0 the value stays put. With list
	/// [A,B,C] and current B, the loop stops at B with lastResolution A. If no match is found,
	/// nothing changes.
	/// </summary>
	public void PreviousResolution()
	{
        var lastResolution = ValidResolutions[0];
        foreach (var res in ValidResolutions)
		{
            if (res.width == resolutionWidth && res.height == resolutionHeight && res.refreshRate == resolutionRate)
			{
                resolutionWidth = lastResolution.width;
                resolutionHeight = lastResolution.height;
                resolutionRate = lastResolution.refreshRate;
				break;
			}
            lastResolution = res;
		}

		SettingsVideoChanged();
		ShowVideoSettings();
	}

	/// <summary>
	/// Mode steps between 0 and 3 without wrapping; the Accept button applies it through
	/// SetResolution.
	/// </summary>
	public void NextMode()
	{
		if (modeIdx == 3)
		{
			return;
		}

		modeIdx++;

		SettingsVideoChanged();
		ShowVideoSettings();
	}

	public void PreviousMode()
	{
		if (modeIdx == 0)
		{
			return;
		}

		modeIdx--;

		SettingsVideoChanged();
		ShowVideoSettings();
	}

	/// <summary>
	/// The vsync, shadow, anti-aliasing, ambient occlusion and bloom steppers all clamp at their
	/// bounds, return without marking a change when already at a bound, and otherwise show Accept
	/// and refresh the labels.
	/// </summary>
	public void NextVsync()
	{
		if (vsync == 1)
		{
			return;
		}

		vsync++;
		
		SettingsVideoChanged();
		ShowVideoSettings();
	}

	public void PreviousVsync()
	{
		if (vsync == 0)
		{
			return;
		}

		vsync--;

		SettingsVideoChanged();
		ShowVideoSettings();
	}

	public void NextShadowQuality()
	{
		if (shadowQuality == 3)
		{
			return;
		}

		shadowQuality++;

		SettingsVideoChanged();
		ShowVideoSettings();
	}

	public void PreviousShadowQuality()
	{
		if (shadowQuality == 0)
		{
			return;
		}

		shadowQuality--;

		SettingsVideoChanged();
		ShowVideoSettings();
	}

	/// <summary>
	/// The cap of 3 matches the 0..3 clamp applied in LoadSettings.
	/// </summary>
	public void NextAntiAliasing()
	{
		if (antiAliasing == 3)
		{
			return;
		}

		antiAliasing++;

		SettingsVideoChanged();
		ShowVideoSettings();
	}

	public void PreviousAntiAliasing()
	{
		if (antiAliasing == 0)
		{
			return;
		}

		antiAliasing--;

		SettingsVideoChanged();
		ShowVideoSettings();
	}

	public void NextAmbientOcclusion()
	{
		if (ambientOcclusion == 1)
		{
			return;
		}

		ambientOcclusion++;

		SettingsVideoChanged();
		ShowVideoSettings();
	}

	public void PreviousAmbientOcclusion()
	{
		if (ambientOcclusion == 0)
		{
			return;
		}

		ambientOcclusion--;

		SettingsVideoChanged();
		ShowVideoSettings();
	}

	public void NextBloom()
	{
		if (bloom == 1)
		{
			return;
		}

		bloom++;

		SettingsVideoChanged();
		ShowVideoSettings();
	}

	public void PreviousBloom()
	{
		if (bloom == 0)
		{
			return;
		}

		bloom--;

		SettingsVideoChanged();
		ShowVideoSettings();
	}

	/// <summary>
	/// UIProgressBar.current is the bar that raised onChange. Audio has no Accept button, so every
	/// handler saves all audio levels immediately, and the playlist master follows the master
	/// volume.
	/// </summary>
	public void OnValueAudioTotal()
	{
		DarkTonic.MasterAudio.MasterAudio.MasterVolumeLevel = UIProgressBar.current.value;
        DarkTonic.MasterAudio.MasterAudio.PlaylistMasterVolume = DarkTonic.MasterAudio.MasterAudio.MasterVolumeLevel;
        AcceptAudioSettings();
	}

	public void OnValueAudioMenu()
	{
		DarkTonic.MasterAudio.MasterAudio.GrabBusByName("UI").volume = UIProgressBar.current.value;

		// The preview click plays only when none is already sounding, so dragging does not stack
		// many clicks.
		if (!DarkTonic.MasterAudio.MasterAudio.IsSoundGroupPlaying("Button_Click"))
		{
			DarkTonic.MasterAudio.MasterAudio.PlaySoundAndForget ("Button_Click");
		}
        AcceptAudioSettings();
    }

    public void OnValueAudioMusic()
    {
        menuAudioController.PlaylistVolume = UIProgressBar.current.value;
        AcceptAudioSettings();
    }

    public void OnValueAudioMusicIngame()
    {
        ingameAudioController.PlaylistVolume = UIProgressBar.current.value;
        AcceptAudioSettings();
    }

    public void OnValueAudioFX()
	{
		DarkTonic.MasterAudio.MasterAudio.GrabBusByName("Effect").volume = UIProgressBar.current.value;

		if (!DarkTonic.MasterAudio.MasterAudio.IsSoundGroupPlaying("hammer"))
		{
			DarkTonic.MasterAudio.MasterAudio.PlaySoundAndForget ("hammer");
		}

        AcceptAudioSettings();
	}

    public void OnValueAudioAmbient()
    {
        DarkTonic.MasterAudio.MasterAudio.GrabBusByName("Ambient").volume = UIProgressBar.current.value;
        // Every onChange adds another repeating invoke; CancelInvoke by name in
        // OnDragFinishedAudioAmbient removes all of them at once.
        InvokeRepeating("PlayAmbientAudio", 1f, 1f);

        AcceptAudioSettings();
    }

    void PlayAmbientAudio()
    {
        if (!DarkTonic.MasterAudio.MasterAudio.IsSoundGroupPlaying("frog"))
        {
            DarkTonic.MasterAudio.MasterAudio.PlaySoundAndForget("frog");
        }
    }

    public void OnDragFinishedAudioAmbient()
    {
        CancelInvoke("PlayAmbientAudio");
    }

    /// <summary>
    /// Sensitivities and control toggles are written straight to PlayerPrefs, with no Accept step.
    /// </summary>
    public void OnValueMovementKeyboard()
    {
        PlayerPrefs.SetFloat("settings.controls.sensitivities.keyboard.move", UIProgressBar.current.value);
    }

    public void OnValueRotationKeyboard()
    {
        PlayerPrefs.SetFloat("settings.controls.sensitivities.keyboard.rotate", UIProgressBar.current.value);
    }

    public void OnValueMovementMouse()
    {
        PlayerPrefs.SetFloat("settings.controls.sensitivities.mouse.move", UIProgressBar.current.value);
    }

    public void OnValueMovementEdge()
    {
        PlayerPrefs.SetFloat("settings.controls.sensitivities.edge.move", UIProgressBar.current.value);
    }

    public void ToggleAllowDragDropMove(UIToggle toggle)
    {
        PlayerPrefs.SetInt("settings.controls.allowdragdrop", toggle.value ? 1 : 0);
    }

    /// <summary>
    /// Gameplay toggles only mark a pending change; AcceptGameplaySettings reads their current
    /// values from the toggle components.
    /// </summary>
    public void ToggleDisableClouds(UIToggle toggle)
    {
        SettingsGameplayChanged();
    }

    public void TogglePauseOnAttack(UIToggle toggle)
    {
        SettingsGameplayChanged();
    }

    public void ToggleHideFootpaths(UIToggle toggle)
    {
        SettingsGameplayChanged();
    }

    public void ToggleEdgeScroll(UIToggle toggle)
    {
        PlayerPrefs.SetInt("settings.controls.edgescrolling", toggle.value ? 1 : 0);
    }

    public void Toggle45DegreeRotation(UIToggle toggle)
    {
        PlayerPrefs.SetInt("settings.controls.force45Degree", toggle.value ? 1 : 0);
    }

    /// <summary>
    /// These world options go straight to GameManager and are not written to PlayerPrefs here.
    /// </summary>
    public void ToggleAggrAnimals(UIToggle toggle)
    {
        GameManager.Instance.AgressiveAnimals = toggle.value;
    }

    public void ToggleBandits(UIToggle toggle)
    {
        GameManager.Instance.Bandits = toggle.value;
    }

    public void ToggleWildBreed(UIToggle toggle)
    {
        GameManager.Instance.WildAnimalsBreed = toggle.value;
    }

    /// <summary>
    /// Relies on DifficultyMode values being consecutive integers from Easy to Hard. The label key
    /// is built from the lowercase enum name, for example "menu/difficulty/hard".
    /// </summary>
    public void NextDifficulty()
    {
        if (GameManager.Instance.Difficulty == DifficultyMode.Hard)
        {
            return;
        }

        int idx = (int)GameManager.Instance.Difficulty;
        idx++;

        GameManager.Instance.Difficulty = (DifficultyMode)idx;
        difficultyLabel.text = I2.Loc.ScriptLocalization.Get("menu/difficulty/" + GameManager.Instance.Difficulty.ToString().ToLower());
    }

    public void PreviousDifficulty()
    {
        if (GameManager.Instance.Difficulty == DifficultyMode.Easy)
        {
            return;
        }

        int idx = (int)GameManager.Instance.Difficulty;
        idx--;

        GameManager.Instance.Difficulty = (DifficultyMode)idx;
        difficultyLabel.text = I2.Loc.ScriptLocalization.Get("menu/difficulty/" + GameManager.Instance.Difficulty.ToString().ToLower());
    }

    public void NextLanguage()
    {
        // The upper bound is the current language count, re-queried on each call.
        if (languagesIdx == (I2.Loc.LocalizationManager.GetAllLanguages(true).Count - 1))
        {
            return;
        }

        languagesIdx++;

        // The label refreshes at once, but the language itself changes only when
        // AcceptGameplaySettings runs.
        ShowGameplaySettings();

        SettingsGameplayChanged();
    }

    public void PreviousLanguage()
    {
        if (languagesIdx == 0)
        {
            return;
        }

        languagesIdx--;

        ShowGameplaySettings();

        SettingsGameplayChanged();
    }

    public void NextQS()
    {
        if (quickSaveMinutes == 60)
        {
            return;
        }

        // One-minute steps between 0 and 60; 0 is displayed as off.
        quickSaveMinutes++;

        ShowGameplaySettings();

        SettingsGameplayChanged();
    }

    public void PreviousQS()
    {
        if (quickSaveMinutes == 0)
        {
            return;
        }

        quickSaveMinutes--;

        ShowGameplaySettings();

        SettingsGameplayChanged();
    }

    public void AcceptGameplaySettings()
    {
        // The language is stored by name, so GetLanguageIdx can find it again even if the list
        // order changes.
        PlayerPrefs.SetString("settings.gameplay.language", I2.Loc.LocalizationManager.GetAllLanguages(true)[languagesIdx]);
        PlayerPrefs.SetInt("settings.gameplay.qs", quickSaveMinutes);

        PlayerPrefs.SetInt("settings.gameplay.disableclouds", gameplayDisableCloudsToggle.value ? 1 : 0);
        PlayerPrefs.SetInt("settings.gameplay.attackpause", gameplayAttackPauseToggle.value ? 1 : 0);
        PlayerPrefs.SetInt("settings.gameplay.hidefootpaths", gameplayHideFootpathsToggle.value ? 1 : 0);
        // Applying CurrentLanguage here switches every localized text to the chosen language.
        I2.Loc.LocalizationManager.CurrentLanguage = I2.Loc.LocalizationManager.GetAllLanguages(true)[languagesIdx];
        
        settingsGameplayAcceptRoot.SetActive(false);

        // Redrawn after the switch so the labels use the new language's strings.
        ShowGameplaySettings();
    }

	public void AcceptAudioSettings()
	{
        // Also called by each audio slider handler, so this is the single place audio levels are
        // persisted.
        PlayerPrefs.SetFloat("settings.audio.total", DarkTonic.MasterAudio.MasterAudio.MasterVolumeLevel);
        PlayerPrefs.SetFloat("settings.audio.music.menu", menuAudioController._playlistVolume);
        PlayerPrefs.SetFloat("settings.audio.music.ingame", ingameAudioController._playlistVolume);
        PlayerPrefs.SetFloat("settings.audio.menu", DarkTonic.MasterAudio.MasterAudio.GrabBusByName("UI").volume);
        PlayerPrefs.SetFloat("settings.audio.fx", DarkTonic.MasterAudio.MasterAudio.GrabBusByName("Effect").volume);
        PlayerPrefs.SetFloat("settings.audio.ambient", DarkTonic.MasterAudio.MasterAudio.GrabBusByName("Ambient").volume);
    }

    public void AcceptRestartMsg()
    {
        settingsRestartRoot.SetActive(false);
    }

    /// <summary>
    /// Reads the previously stored mode from settings.ini before SetResolution overwrites it. The
    /// restart message appears only when switching into mode 0 from another mode.
    /// </summary>
    public void AcceptVideoSettings()
	{
        ini.Open(settingsFile);
		int oldMode = Convert.ToInt32(ini.ReadValue("video", "mode", "0"));
        ini.Close();

		if (oldMode != modeIdx && modeIdx == 0)
        {
			settingsRestartRoot.SetActive(true);
		}

		// SetResolution writes the resolution and mode to settings.ini; the refresh rate and the
		// quality levels go to PlayerPrefs.
		SetResolution();
		LoadQualitySettings();

		PlayerPrefs.SetInt("settings.video.vsync", vsync);
		PlayerPrefs.SetInt("settings.video.shadow", shadowQuality);
		PlayerPrefs.SetInt("settings.video.aa", antiAliasing);
		PlayerPrefs.SetInt("settings.video.ao", ambientOcclusion);
		PlayerPrefs.SetInt("settings.video.bloom", bloom);

		settingsVideoAcceptRoot.SetActive(false);
	}

	/// <summary>
	/// Maps the stored levels onto Unity quality settings and image effects. Shadows: 0 off; 1 hard
	/// only at 20 distance and low resolution; 2 all at 40 and medium; 3 all at 200 and high.
	/// Anti-aliasing: 0 none; 1 8x MSAA; 2 8x MSAA plus the Antialiasing effect; 3 SSAA x2 with
	/// MSAA off.
	/// </summary>
	public static void LoadQualitySettings()
	{
		QualitySettings.vSyncCount = vsync;

		if (shadowQuality == 0)
		{
			QualitySettings.shadows = ShadowQuality.Disable;
		}
		else if (shadowQuality == 1)
		{
			QualitySettings.shadows = ShadowQuality.HardOnly;
			QualitySettings.shadowDistance = 20.0f;
			QualitySettings.shadowResolution = ShadowResolution.Low;
		}
		else if (shadowQuality == 2)
		{
			QualitySettings.shadows = ShadowQuality.All;
			QualitySettings.shadowDistance = 40.0f;
			QualitySettings.shadowResolution = ShadowResolution.Medium;
		}
		else if (shadowQuality == 3)
		{
			QualitySettings.shadows = ShadowQuality.All;
			QualitySettings.shadowDistance = 200.0f;
			QualitySettings.shadowResolution = ShadowResolution.High;
		}
				
		// Each branch also sets the SSAA mode and ultra flag explicitly, so a lower level switches
		// off what a higher one enabled.
		if (antiAliasing == 0)
		{
			QualitySettings.antiAliasing = 0;
			Instance.aaComp.enabled = false;
            MadGoat_SSAA.MadGoatSSAA.SetAllAsSSAA(MadGoat_SSAA.SSAAMode.SSAA_OFF);
            MadGoat_SSAA.MadGoatSSAA.SetAllUltra(false);
		}
		else if (antiAliasing == 1)
		{
			QualitySettings.antiAliasing = 8;
            Instance.aaComp.enabled = false;
            MadGoat_SSAA.MadGoatSSAA.SetAllAsSSAA(MadGoat_SSAA.SSAAMode.SSAA_OFF);
            MadGoat_SSAA.MadGoatSSAA.SetAllUltra(false);
        }
        else if (antiAliasing == 2)
        {
            QualitySettings.antiAliasing = 8;
            Instance.aaComp.enabled = true;
            MadGoat_SSAA.MadGoatSSAA.SetAllAsSSAA(MadGoat_SSAA.SSAAMode.SSAA_OFF);
            MadGoat_SSAA.MadGoatSSAA.SetAllUltra(false);
        }
        else if (antiAliasing == 3)
        {
            QualitySettings.antiAliasing = 0;
            Instance.aaComp.enabled = false;
            MadGoat_SSAA.MadGoatSSAA.SetAllAsSSAA(MadGoat_SSAA.SSAAMode.SSAA_X2);
            MadGoat_SSAA.MadGoatSSAA.SetAllUltra(false);
        }
        else if (antiAliasing == 4)
        {
            QualitySettings.antiAliasing = 0;
            MadGoat_SSAA.MadGoatSSAA.SetAllAsSSAA(MadGoat_SSAA.SSAAMode.SSAA_X2);
            MadGoat_SSAA.MadGoatSSAA.SetAllUltra(false);
        }
        else if (antiAliasing == 5)
        {
            QualitySettings.antiAliasing = 0;
            MadGoat_SSAA.MadGoatSSAA.SetAllAsSSAA(MadGoat_SSAA.SSAAMode.SSAA_X4);
            MadGoat_SSAA.MadGoatSSAA.SetAllUltra(false);
        }
        else if (antiAliasing == 6)
        {
            QualitySettings.antiAliasing = 0;
            MadGoat_SSAA.MadGoatSSAA.SetAllAsSSAA(MadGoat_SSAA.SSAAMode.SSAA_X4);
            MadGoat_SSAA.MadGoatSSAA.SetAllUltra(true);
        }

        // Any nonzero value enables the effect.
        if (ambientOcclusion == 0)
		{
			Instance.ambientOcclusionComp.enabled = false;
		}
		else
		{
			Instance.ambientOcclusionComp.enabled = true;
		}

		if (bloom == 0)
		{
			Instance.bloomComp.enabled = false;
		}
		else
		{
			Instance.bloomComp.enabled = true;
        }
    }

	/// <summary>
	/// Window mode 3 requests a non-fullscreen window; modes 0 to 2 and any other value request
	/// fullscreen. The fullscreen flag is set on every call, while Screen.SetResolution runs only
	/// when the pending resolution differs from the last applied one.
	/// </summary>
	public static void SetResolution()
	{
        var currentResolution = Screen.currentResolution;

        // Set mode
        if (modeIdx == 0)
        {
            Screen.fullScreen = true;
        }
        else if (modeIdx == 1)
        {
            Screen.fullScreen = true;
        }
        else if (modeIdx == 2)
        {
            Screen.fullScreen = true;
        }
        else if (modeIdx == 3)
        {
            Screen.fullScreen = false;
        }
        else
        {
            Screen.fullScreen = true;
        }

        if (resolutionWidth != oldResolutionWidth || resolutionHeight != oldResolutionHeight || resolutionRate != oldResolutionRate)
		{
            // Set resolution
            if (modeIdx == 0)
            {
                Screen.SetResolution(resolutionWidth, resolutionHeight, true, resolutionRate);
            }
            else if (modeIdx == 1)
            {
                Screen.SetResolution(resolutionWidth, resolutionHeight, true, resolutionRate);
            }
            else if (modeIdx == 2)
            {
                Screen.SetResolution(resolutionWidth, resolutionHeight, true, resolutionRate);
            }
            else if (modeIdx == 3)
            {
                Screen.SetResolution(resolutionWidth, resolutionHeight, false, resolutionRate);
            }
            else
            {
                Screen.SetResolution(resolutionWidth, resolutionHeight, true, resolutionRate);
            }

            // Save the new resolution
            oldResolutionWidth = resolutionWidth;
			oldResolutionHeight = resolutionHeight;
            oldResolutionRate = resolutionRate;

			Debug.Log("Resolution changed to: " + resolutionWidth + "x" + resolutionHeight + " " + resolutionRate);
		}

        // Reapplies the cursor lock to match the mode.
        CheckLockScreen();

        ini.Open(settingsFile);
		ini.WriteValue("video", "screen-width", resolutionWidth.ToString());
		ini.WriteValue("video", "screen-height", resolutionHeight.ToString());
        // Width, height and mode go to settings.ini, but the refresh rate goes to PlayerPrefs;
        // LoadSettings reads each from the same place.
        PlayerPrefs.SetInt("settings.video.resolution.rate", resolutionRate);
        ini.WriteValue("video", "mode", modeIdx.ToString());
		ini.Close();

        // Tier selection by width, for example with thresholds of 1920 and 2560: width 3840 gives
        // SHD, 1920 gives HD and 1280 gives SD. Font roots are refreshed only when the reference
        // atlas compares equal to the other tier.
        if (resolutionWidth > Instance.sHdAtlasWidth)
        {
            if (Instance.referenceAtlas == Instance.hdAtlas)
            {
                Instance.SwitchFonts(true);
            }
            Instance.referenceAtlas.replacement = Instance.sHdAtlas;
            Instance.referenceLSAtlas.replacement = Instance.sHdLSAtlas;
            LoadedTextureAtlas = TextureAtlas.SHD;
            Debug.Log("Set atlas to SHD");
        }
        else if (resolutionWidth >= Instance.hdAtlasWidth)
        {
            if (Instance.referenceAtlas == Instance.sHdAtlas)
            {
                Instance.SwitchFonts(false);
            }
            Instance.referenceAtlas.replacement = Instance.hdAtlas;
            Instance.referenceLSAtlas.replacement = Instance.hdLSAtlas;
            LoadedTextureAtlas = TextureAtlas.HD;
            Debug.Log("Set atlas to HD");

        }
        else
        {
            Instance.referenceAtlas.replacement = Instance.sdAtlas;
            Instance.referenceLSAtlas.replacement = Instance.sdLSAtlas;
            LoadedTextureAtlas = TextureAtlas.SD;
            Debug.Log("Set atlas to SD");
        }
        // Two passes, on consecutive frames in Update, after the atlas replacement.
        doPixelPerfect = 2;
    }

    /// <summary>
    /// Broadcasts to each root and every child; objects without a RefreshTextureAtlasInfo method
    /// are ignored.
    /// </summary>
    void SwitchFonts(bool positive)
    {
        foreach (var trans in fontSwitchRoots)
        {
            trans.BroadcastMessage("RefreshTextureAtlasInfo", SendMessageOptions.DontRequireReceiver);
        }
    }

	/// <summary>
	/// Returns 1920x1080 if it is in ValidResolutions, otherwise the last entry. With an empty list
	/// it returns a default Resolution whose fields are all zero.
	/// </summary>
	public Resolution GetMaxBootResolution()
	{
		Resolution res = new Resolution();
        foreach (var resItem in ValidResolutions)
        {
			res = resItem;
            if (res.width == 1920 && res.height == 1080)
            {
                break;
            }
        }
        return res;
	}

	/// <summary>
	/// Rebuilds every static from storage. A missing INI width or height reads as -1 and falls back
	/// to GetMaxBootResolution, and the refresh rate defaults to that resolution's rate. It also
	/// writes defaults back for keys that are absent.
	/// </summary>
	public static void LoadSettings()
	{
        PrintHardware();

        Resolution temp = Instance.GetMaxBootResolution();

        ini.Open(settingsFile);
		resolutionWidth = Convert.ToInt32(ini.ReadValue("video", "screen-width", "-1"));
        resolutionHeight = Convert.ToInt32(ini.ReadValue("video", "screen-height", "-1"));
        resolutionRate = PlayerPrefs.GetInt("settings.video.resolution.rate", temp.refreshRate);

        Debug.Log("Loaded Resolution is: " + resolutionWidth + "x" + resolutionHeight + " " + resolutionRate);

        resolutionWidth = resolutionWidth != -1 ? resolutionWidth : temp.width;
		resolutionHeight = resolutionHeight != -1 ? resolutionHeight : temp.height;
        // Marking the loaded resolution as already applied means the next SetResolution call sets
        // only the fullscreen flag unless a value is then edited.
        oldResolutionWidth = resolutionWidth;
        oldResolutionHeight = resolutionHeight;
        oldResolutionRate = resolutionRate;
		modeIdx = Convert.ToInt32(ini.ReadValue("video", "mode", "0"));
        ini.Close();

		vsync = PlayerPrefs.GetInt("settings.video.vsync", 0);
		shadowQuality = PlayerPrefs.GetInt("settings.video.shadow", 3);
		// Clamped so the steppers and labels always start within 0..3.
		antiAliasing = Mathf.Clamp(PlayerPrefs.GetInt("settings.video.aa", 2), 0, 3);
		ambientOcclusion = PlayerPrefs.GetInt("settings.video.ao", 1);
		bloom = PlayerPrefs.GetInt("settings.video.bloom", 1);

		LoadQualitySettings();

		// Each audio default is the current runtime value, so a missing key leaves that level
		// unchanged.
		DarkTonic.MasterAudio.MasterAudio.MasterVolumeLevel = PlayerPrefs.GetFloat("settings.audio.total", DarkTonic.MasterAudio.MasterAudio.MasterVolumeLevel);
        DarkTonic.MasterAudio.MasterAudio.PlaylistMasterVolume = DarkTonic.MasterAudio.MasterAudio.MasterVolumeLevel;
        Instance.menuAudioController.PlaylistVolume = PlayerPrefs.GetFloat("settings.audio.music.menu", Instance.menuAudioController._playlistVolume);
        Instance.ingameAudioController.PlaylistVolume = PlayerPrefs.GetFloat("settings.audio.music.ingame", Instance.ingameAudioController._playlistVolume);
        DarkTonic.MasterAudio.MasterAudio.GrabBusByName("UI").volume = PlayerPrefs.GetFloat("settings.audio.menu", DarkTonic.MasterAudio.MasterAudio.GrabBusByName("UI").volume);
        DarkTonic.MasterAudio.MasterAudio.GrabBusByName("Effect").volume = PlayerPrefs.GetFloat("settings.audio.fx", DarkTonic.MasterAudio.MasterAudio.GrabBusByName("Effect").volume);
        DarkTonic.MasterAudio.MasterAudio.GrabBusByName("Ambient").volume = PlayerPrefs.GetFloat("settings.audio.ambient", DarkTonic.MasterAudio.MasterAudio.GrabBusByName("Ambient").volume);

        // Defaults to English; a stored name that is not in the list maps to index 0.
        languagesIdx = GetLanguageIdx(PlayerPrefs.GetString("settings.gameplay.language", "English"));
        I2.Loc.LocalizationManager.CurrentLanguage = I2.Loc.LocalizationManager.GetAllLanguages(true)[languagesIdx];

        quickSaveMinutes = PlayerPrefs.GetInt("settings.gameplay.qs", 15);

        foreach(var key in Instance.Keys)
        {
            // The stored or default binding name is written back first so the key exists
            // afterwards. Enum.Parse throws if the stored text is not a KeyCode name.
            PlayerPrefs.SetString(key.saveLocation, PlayerPrefs.GetString(key.saveLocation, key.defaultKey.ToString()));
            key.currentKey = (KeyCode)Enum.Parse(typeof(KeyCode), PlayerPrefs.GetString(key.saveLocation, key.defaultKey.ToString()));
        }

        // Sensitivity and toggle defaults are written back so other code reading these keys finds
        // a value even before the panel is opened.
        PlayerPrefs.SetFloat("settings.controls.sensitivities.keyboard.move", PlayerPrefs.GetFloat("settings.controls.sensitivities.keyboard.move", 0.2f));
        PlayerPrefs.SetFloat("settings.controls.sensitivities.keyboard.rotate", PlayerPrefs.GetFloat("settings.controls.sensitivities.keyboard.rotate", 0.2f));
        PlayerPrefs.SetFloat("settings.controls.sensitivities.mouse.move", PlayerPrefs.GetFloat("settings.controls.sensitivities.mouse.move", 0.2f));
        PlayerPrefs.SetFloat("settings.controls.sensitivities.edge.move", PlayerPrefs.GetFloat("settings.controls.sensitivities.edge.move", 0.2f));
        PlayerPrefs.SetInt("settings.controls.allowdragdrop", PlayerPrefs.GetInt("settings.controls.allowdragdrop", 1));
        PlayerPrefs.SetInt("settings.controls.edgescrolling", PlayerPrefs.GetInt("settings.controls.edgescrolling", 0));
        PlayerPrefs.SetInt("settings.controls.force45Degree", PlayerPrefs.GetInt("settings.controls.force45Degree", 0));

        PlayerPrefs.SetInt("settings.gameplay.disableclouds", PlayerPrefs.GetInt("settings.gameplay.disableclouds", 0));
        PlayerPrefs.SetInt("settings.gameplay.attackpause", PlayerPrefs.GetInt("settings.gameplay.attackpause", 0));
        PlayerPrefs.SetInt("settings.gameplay.hidefootpaths", PlayerPrefs.GetInt("settings.gameplay.hidefootpaths", 0));
    }

    void SettingsVideoChanged()
    {
        settingsVideoAcceptRoot.SetActive(true);
    }

    void SettingsGameplayChanged()
    {
        settingsGameplayAcceptRoot.SetActive(true);
    }

    /// <summary>
    /// Rebuilds the bind rows from the "KeyBind" prefab in the "Gui" pool, one per binding in Keys
    /// order. It parents them to the grid with unit scale, repositions the grid, scrolls to the top
    /// and fills the sensitivity bars and toggles from PlayerPrefs.
    /// </summary>
    void ShowControlsSettings()
    {
        ClearKeyItems();
        foreach (var key in Instance.Keys)
        {
            var newKey = PoolManager.Pools["Gui"].Spawn("KeyBind").GetComponent<ControlKeyBindItem>();
            newKey.SetControlKey(key);

            newKey.transform.parent = settingsControlsGrid.transform;
            newKey.transform.localScale = Vector3.one;
            newKey.transform.localPosition = Vector3.zero;

            keyItems.Add(newKey);
        }

        settingsControlsGrid.Reposition();
        settingsControlsScrollbar.value = 0f;

        controlsKeyboardMove.value = PlayerPrefs.GetFloat("settings.controls.sensitivities.keyboard.move", 0.2f);
        controlsKeyboardRotate.value = PlayerPrefs.GetFloat("settings.controls.sensitivities.keyboard.rotate", 0.2f);
        controlsMouseMove.value = PlayerPrefs.GetFloat("settings.controls.sensitivities.mouse.move", 0.2f);
        controlsEdgeMove.value = PlayerPrefs.GetFloat("settings.controls.sensitivities.edge.move", 0.2f);
        controlsAllowRightClickToggle.Set(PlayerPrefs.GetInt("settings.controls.allowdragdrop", 1) == 1, true);
        controlsEdgeScrollToggle.Set(PlayerPrefs.GetInt("settings.controls.edgescrolling", 1) == 1, true);
        controls45DegreeScrollToggle.Set(PlayerPrefs.GetInt("settings.controls.force45Degree", 0) == 1, true);
    }

    /// <summary>
    /// Resets bindings and the four stored sensitivities to 0.2. ShowControlsSettings then respawns
    /// the rows and refills every bar and toggle from PlayerPrefs, so the drag-and-drop,
    /// edge-scroll and 45-degree toggles keep their stored values.
    /// </summary>
    public void RestoreControls()
    {
        foreach(var key in Instance.Keys)
        {
            // Defaults are restored in memory and written back to the stored bindings in
            // PlayerPrefs.
            key.currentKey = key.defaultKey;
            PlayerPrefs.SetString(key.saveLocation, key.defaultKey.ToString());
        }

        PlayerPrefs.SetFloat("settings.controls.sensitivities.keyboard.move", 0.2f);
        PlayerPrefs.SetFloat("settings.controls.sensitivities.keyboard.rotate", 0.2f);
        PlayerPrefs.SetFloat("settings.controls.sensitivities.mouse.move", 0.2f);
        PlayerPrefs.SetFloat("settings.controls.sensitivities.edge.move", 0.2f);

        controlsKeyboardMove.value = 0.2f;
        controlsKeyboardRotate.value = 0.2f;
        controlsMouseMove.value = 0.2f;
        ShowControlsSettings();
    }

    /// <summary>
    /// Linear search by saveLocation; returns KeyCode.None for an unknown identifier. Bindings
    /// reflect storage only after LoadSettings has run.
    /// </summary>
    public static KeyCode GetKey(string identifier)
    {
        foreach(var key in Instance.Keys)
        {
            if(key.saveLocation == identifier)
            {
                return key.currentKey;
            }
        }
        return KeyCode.None;
    }

    /// <summary>
    /// Returns each row to the "Gui" pool before the list is cleared, so rows are reused rather
    /// than destroyed.
    /// </summary>
    void ClearKeyItems()
    {
        foreach (var item in keyItems)
        {
            PoolManager.Pools["Gui"].Despawn(item.transform, string.Empty, true, true);
        }
        keyItems.Clear();
    }

    /// <summary>
    /// Arms the OnGUI capture for this row; the next accepted key press becomes its binding.
    /// </summary>
    public static void ChangeKey(ControlKeyBindItem key)
    {
        controlKeyItemToChange = key;
        keyChangeInProgress = true;
    }

    /// <summary>
    /// Expects a row set by ChangeKey; Update calls it only while a change is in progress.
    /// </summary>
    public static void CancelChangeKey()
    {
        controlKeyItemToChange.CancelChange();
        keyChangeInProgress = false;
    }

    void ShowGameplaySettings()
    {
        // Shows the text before the first "(", trimmed, so "English (United States)" is displayed
        // as "English".
        var languages = I2.Loc.LocalizationManager.GetAllLanguages(true)[languagesIdx].Split('(');
        languageLabel.text = languages[0].TrimEnd(' ');

        if(quickSaveMinutes == 0)
        {
            quickSaveLabel.text = I2.Loc.ScriptLocalization.Get("menu/settings/off");
        }
        else
        {
            // The localized format string receives the minute count as its first argument.
            quickSaveLabel.text = string.Format(I2.Loc.ScriptLocalization.Get("menu/settings/gameplay/quick_save_value"), quickSaveMinutes);
        }
        
        // The gameplay toggles are refilled from PlayerPrefs on every redraw, including the
        // redraws made by the language and quick-save steppers.
        gameplayDisableCloudsToggle.Set(PlayerPrefs.GetInt("settings.gameplay.disableclouds", 1) == 1, true);
        gameplayAttackPauseToggle.Set(PlayerPrefs.GetInt("settings.gameplay.attackpause", 0) == 1, true);
        gameplayHideFootpathsToggle.Set(PlayerPrefs.GetInt("settings.gameplay.hidefootpaths", 0) == 1, true);

        difficultyLabel.text = I2.Loc.ScriptLocalization.Get("menu/difficulty/" + GameManager.Instance.Difficulty.ToString().ToLower());

        aggrAnimalsToggle.Set(GameManager.Instance.AgressiveAnimals, true);
        banditsToggle.Set(GameManager.Instance.Bandits, true);
        wildBreedToggle.Set(GameManager.Instance.WildAnimalsBreed, true);
    }

    /// <summary>
    /// Setting a bar's value raises onChange, which would play preview sounds and save the levels.
    /// The listeners are therefore removed while the bars are filled and reattached after 0.1 s of
    /// real time, which elapses even when the time scale is 0.
    /// </summary>
    IEnumerator ShowAudioSettings()
    {
        EventDelegate.Remove(audioTotalBar.onChange, this.OnValueAudioTotal);
        EventDelegate.Remove(audioMusicBar.onChange, this.OnValueAudioMusic);
        EventDelegate.Remove(audioIngameMusicBar.onChange, this.OnValueAudioMusicIngame);
        EventDelegate.Remove(audioMenuBar.onChange, this.OnValueAudioMenu);
        EventDelegate.Remove(audioFXBar.onChange, this.OnValueAudioFX);
        EventDelegate.Remove(audioAmbientBar.onChange, this.OnValueAudioAmbient);

        audioTotalBar.value = DarkTonic.MasterAudio.MasterAudio.MasterVolumeLevel;
        audioMusicBar.value = menuAudioController._playlistVolume;
        audioIngameMusicBar.value = ingameAudioController._playlistVolume;
        audioMenuBar.value = DarkTonic.MasterAudio.MasterAudio.GrabBusByName("UI").volume;
        audioFXBar.value = DarkTonic.MasterAudio.MasterAudio.GrabBusByName("Effect").volume;
        audioAmbientBar.value = DarkTonic.MasterAudio.MasterAudio.GrabBusByName("Ambient").volume;

        yield return new WaitForSecondsRealtime(0.1f);

        EventDelegate.Add(audioTotalBar.onChange, this.OnValueAudioTotal);
        EventDelegate.Add(audioMusicBar.onChange, this.OnValueAudioMusic);
        EventDelegate.Add(audioIngameMusicBar.onChange, this.OnValueAudioMusicIngame);
        EventDelegate.Add(audioMenuBar.onChange, this.OnValueAudioMenu);
        EventDelegate.Add(audioFXBar.onChange, this.OnValueAudioFX);
        EventDelegate.Add(audioAmbientBar.onChange, this.OnValueAudioAmbient);
    }

	void ShowVideoSettings()
	{
		// Displays the pending resolution, for example "1920x1080 60Hz".
		resolutionLabel.text = resolutionWidth + "x" + resolutionHeight + " " + resolutionRate+"Hz";
		// The mode label keys are fixed per index; a value outside 0..3 leaves the previous label
		// text.
		if (modeIdx == 0)
		{
            modeLabel.text = I2.Loc.ScriptLocalization.Get("menu/settings/video/window_mode/fullscreen");
		}
		else if (modeIdx == 1)
		{
            modeLabel.text = I2.Loc.ScriptLocalization.Get("menu/settings/video/window_mode/windowed");
        }
        else if (modeIdx == 2)
        {
            modeLabel.text = I2.Loc.ScriptLocalization.Get("menu/settings/video/window_mode/windowed_borderless");
        }
        else if (modeIdx == 3)
        {
            modeLabel.text = I2.Loc.ScriptLocalization.Get("menu/settings/video/window_mode/windowed_exclusiv");
        }

		if (vsync == 0)
		{
            vsyncLabel.text = I2.Loc.ScriptLocalization.Get("menu/settings/off");
        }
		else
		{
            vsyncLabel.text = I2.Loc.ScriptLocalization.Get("menu/settings/on");
		}

		if (shadowQuality == 0)
		{
            shadowQualityLabel.text = I2.Loc.ScriptLocalization.Get("menu/settings/off");
		}
		else if (shadowQuality == 1)
		{
            shadowQualityLabel.text = I2.Loc.ScriptLocalization.Get("menu/settings/low");
		}
		else if (shadowQuality == 2)
		{
            shadowQualityLabel.text = I2.Loc.ScriptLocalization.Get("menu/settings/medium");
		}
		else if (shadowQuality == 3)
		{
            shadowQualityLabel.text = I2.Loc.ScriptLocalization.Get("menu/settings/high");
		}

		if (antiAliasing == 0)
		{
            antiAliasingLabel.text = I2.Loc.ScriptLocalization.Get("menu/settings/off");
		}
		else if (antiAliasing == 1)
		{
            antiAliasingLabel.text = I2.Loc.ScriptLocalization.Get("menu/settings/low");
		}
		else if (antiAliasing == 2)
		{
            antiAliasingLabel.text = I2.Loc.ScriptLocalization.Get("menu/settings/medium");
		}
		else if (antiAliasing == 3)
		{
            antiAliasingLabel.text = I2.Loc.ScriptLocalization.Get("menu/settings/high");
        }
        else if (antiAliasing == 4)
        {
            antiAliasingLabel.text = I2.Loc.ScriptLocalization.Get("menu/settings/video/anti_aliasing/ssaa_low");
        }
        else if (antiAliasing == 5)
        {
            antiAliasingLabel.text = I2.Loc.ScriptLocalization.Get("menu/settings/video/anti_aliasing/ssaa_high");
        }
        else if (antiAliasing == 6)
        {
            antiAliasingLabel.text = I2.Loc.ScriptLocalization.Get("menu/settings/video/anti_aliasing/ssaa_high");
        }

		if (ambientOcclusion == 0)
		{
            ambientOcclusionLabel.text = I2.Loc.ScriptLocalization.Get("menu/settings/off");
		}
		else
		{
            ambientOcclusionLabel.text = I2.Loc.ScriptLocalization.Get("menu/settings/on");
		}

		if (bloom == 0)
		{
            bloomLabel.text = I2.Loc.ScriptLocalization.Get("menu/settings/off");
		}
		else
		{
            bloomLabel.text = I2.Loc.ScriptLocalization.Get("menu/settings/on");
        }
    }

    /// <summary>
    /// Confined keeps the cursor inside the game window; these two methods are invoked by name from
    /// CheckLockScreen.
    /// </summary>
    void LockScreen()
    {
        Cursor.lockState = CursorLockMode.Confined;
    }

    void UnlockScreen()
    {
        Cursor.lockState = CursorLockMode.None;
    }

    /// <summary>
    /// Exact string match against the language list; with no match it returns 0, the first
    /// language.
    /// </summary>
    static int GetLanguageIdx(string value)
    {
        for (int i = 0; i < I2.Loc.LocalizationManager.GetAllLanguages(true).Count; i++ )
        {
            if(I2.Loc.LocalizationManager.GetAllLanguages(true)[i] == value)
            {
                return i;
            }
        }
        return 0;
    }

    /// <summary>
    /// Regaining focus reapplies the cursor lock.
    /// </summary>
    void OnApplicationFocus(bool hasFocus)
    {
        if(hasFocus)
        {
            CheckLockScreen();
        }
    }

    /// <summary>
    /// Mode 2 frees the cursor and every other mode confines it. The change is delayed 0.1 s
    /// through Invoke by name, and calls made before Awake return early.
    /// </summary>
    static void CheckLockScreen()
    {
        if(Instance == null)
        {
            return;
        }

        if (modeIdx != 2)
        {
            Instance.Invoke("LockScreen", 0.1f);
        }
        else
        {
            Instance.Invoke("UnlockScreen", 0.1f);
        }
    }

    static void ExitToWindowedScreen()
    {
        System.Diagnostics.Process proc = new System.Diagnostics.Process();

        proc.StartInfo.FileName = Application.dataPath + "/../Depraved.exe";
        Debug.Log(proc.StartInfo.FileName);
        proc.StartInfo.Arguments = "-window-mode borderless";

        proc.Start();
        Application.Quit();
    }

	/// <summary>
	/// Finds the smallest multiplier m at which ratio*m, rounded to two decimals, equals its
	/// nearest integer, then returns (ratio*m, m). For 1920x1080 the ratio is about 1.7778, and m =
	/// 9 gives 16.00, so the result is (16, 9). For 1280x1024 the ratio is 1.25, and m = 4 gives
	/// (5, 4).
	/// </summary>
	public static Vector2 GetAspectRatio(int x, int y)
	{
		float ratio = x / (float)y;
		int match = 0;
		while(true)
        {
			match++;
			if(Math.Round(ratio*match, 2) == Mathf.RoundToInt(ratio*match))
            {
				break;
			}
		}
		return new Vector2((float)Math.Round(ratio*match, 2), match);
	}
}
