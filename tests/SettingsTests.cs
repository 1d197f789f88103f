using System.Collections.Generic;
using System.Linq;
using DarkTonic.MasterAudio;
using I2.Loc;
using UnityEngine;
using Xunit;

public class SettingsTests
{
	// The game's languages: English and German (the host's scene has English only); a control key,
	// the map's.
	static void German(List<GameObject> roots, Transform prefabs)
	{
		TestGame.Scene<LanguageSource>(roots).mLanguages.Add(new LanguageData { Name = "German", Code = "de" });
		TestGame.Scene<SettingsManager>(roots).Keys = new ControlKey[] { new ControlKey { defaultKey = KeyCode.K, currentKey = KeyCode.K, saveLocation = "settings.controls.map", localisationString = "settings/controls/map" } };
	}

	// Video, audio, gameplay and controls chosen on the pause menu's settings tabs and accepted are
	// applied at once, kept in the INI file and PlayerPrefs, and applied again after a restart.
	[Fact]
	public void SettingsChosenOnTheTabsAreAppliedAndReadBackAfterARestart()
	{
		using (new GameDataScope())
		{
			try
			{
				TestGame.NewGame("1234", German);
				SettingsManager settings = SettingsManager.Instance;
				MenuManager.Instance.GoToSettingsEscMenu();
				settings.PreviousResolution();
				for (int i = 0; i < 3; i++)
				{
					settings.NextMode();
				}
				settings.NextVsync();
				settings.PreviousShadowQuality();
				settings.PreviousShadowQuality();
				settings.PreviousAntiAliasing();
				settings.PreviousAmbientOcclusion();
				settings.PreviousBloom();
				Assert.True(settings.settingsVideoAcceptRoot.activeSelf);
				settings.AcceptVideoSettings();
				Assert.Equal(ShadowQuality.HardOnly, QualitySettings.shadows);

				settings.SettingsAudio();
				TestGame.Frames(5);
				settings.audioTotalBar.value = 0.5f;
				settings.audioMusicBar.value = 0.25f;
				settings.audioFXBar.value = 0.75f;

				settings.SettingsGameplay();
				settings.NextLanguage();
				for (int i = 0; i < 5; i++)
				{
					settings.PreviousQS();
				}
				settings.gameplayHideFootpathsToggle.value = true;
				settings.AcceptGameplaySettings();

				settings.SettingsControls();
				TestGame.Frames(1);
				// A row for each control key, with its key.
				Assert.Equal("K", Assert.Single(settings.settingsControlsGrid.GetComponentsInChildren<ControlKeyBindItem>()).keyLabel.text);
				settings.controlsKeyboardMove.value = 0.75f;
				settings.controlsEdgeScrollToggle.value = true;
				Assert.Equal("German", LocalizationManager.CurrentLanguage);
				Program.Quit();

				// A new process: the mixer at its own levels again.
				MasterAudio.MasterVolumeLevel = 1f;
				MasterAudio.GrabBusByName("Effect").volume = 1f;
				TestGame.NewGame("1234", German);
				settings = SettingsManager.Instance;
				TestGame.Frames(1);
				Assert.Equal(ShadowQuality.HardOnly, QualitySettings.shadows);
				Assert.Equal(8, QualitySettings.antiAliasing);
				Assert.Equal(1, QualitySettings.vSyncCount);
				Assert.False(settings.aaComp.enabled || settings.ambientOcclusionComp.enabled || settings.bloomComp.enabled);
				Assert.False(Screen.fullScreen);
				Assert.Equal(0.5f, MasterAudio.MasterVolumeLevel);
				Assert.Equal(0.25f, settings.menuAudioController.PlaylistVolume);
				Assert.Equal(0.75f, MasterAudio.GrabBusByName("Effect").volume);
				Assert.Equal("German", LocalizationManager.CurrentLanguage);
				Assert.Equal(10, SettingsManager.quickSaveMinutes);
				Assert.False(DirtPainter.Instance.dirtRenderer.enabled);
				MenuManager.Instance.GoToSettingsEscMenu();
				Assert.Equal("1600x900 60Hz", settings.resolutionLabel.text);
				settings.SettingsControls();
				Assert.Equal(0.75f, settings.controlsKeyboardMove.value);
				Assert.True(settings.controlsEdgeScrollToggle.value);
				TestGame.NoErrors();
			}
			finally
			{
				// The stand-ins' mixer and screen as a new process has them, for the tests after.
				MasterAudio.MasterVolumeLevel = MasterAudio.PlaylistMasterVolume = MasterAudio.GrabBusByName("Effect").volume = 1f;
				Screen.SetResolution(1920, 1080, true, 60);
			}
		}
	}
}
