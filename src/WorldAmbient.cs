/*
 * Each frame after GameManager.GameStarted is set, ambient loops are chosen from GameWeather
 * state: arctic wind, light rain or heavy rain by weather and season, and crickets at night. A
 * loop starts at zero volume and fades in only when its group is not already playing on this
 * transform, and fades out when its condition ends. Owl and wolf calls fire at random at night
 * after cooldowns, and Reset stops all of it.
 */
using UnityEngine;

[System.Serializable]
public class SoundItem
{
	public string soundFile;
}

public class WorldAmbient : MonoBehaviour
{
	/// <summary>
	/// Seconds of night time since the last owl and wolf call; both start at zero, so the first
	/// calls need a full cooldown.
	/// </summary>
	private float owlCD = 0;
	private float wolfCD = 0;

	private Transform CachedTransform;
	/// <summary>
	/// Set in Awake; with several instances the last one to wake is the one Reset acts on.
	/// </summary>
	private static WorldAmbient Instance;

	void Awake()
	{
		Instance = this;
		CachedTransform = transform;
	}

	public static void Reset()
	{
		if (Instance == null)
			return;

		DarkTonic.MasterAudio.MasterAudio.StopAllSoundsOfTransform(Instance.CachedTransform);
	}

	void Update ()
	{
		if (!GameManager.GameStarted)
			return;

		// Winter with any weather other than clear: arctic wind replaces the rain loops.
		if (GameWeather.Instance.weather != GameWeather.WeatherType.Clear && GameWeather.Instance.season == GameWeather.Season.Winter)
		{
			if (GameWeather.Instance.weather != GameWeather.WeatherType.LightRain && !DarkTonic.MasterAudio.MasterAudio.IsTransformPlayingSoundGroup("arcticwind", CachedTransform))
			{
				// Played as a 2D sound (spatial blend 0) so position does not matter; its
				// configured volume is saved, zeroed, and faded back in over 10 seconds so the
				// loop comes in gradually, and the same pattern is used for every loop below.
				DarkTonic.MasterAudio.PlaySoundResult soundPlayed = DarkTonic.MasterAudio.MasterAudio.PlaySound3DAtTransform("arcticwind", CachedTransform);
				soundPlayed.ActingVariation.VarAudio.spatialBlend = 0f;

				float snowVol1 = soundPlayed.ActingVariation.VarAudio.volume;
				soundPlayed.ActingVariation.VarAudio.volume = 0f;
				soundPlayed.ActingVariation.FadeToVolume(snowVol1, 10f);
			}
			else if (GameWeather.Instance.weather == GameWeather.WeatherType.Clear || GameWeather.Instance.weather == GameWeather.WeatherType.LightRain)
			{
				if (DarkTonic.MasterAudio.MasterAudio.IsTransformPlayingSoundGroup("arcticwind", CachedTransform))
					DarkTonic.MasterAudio.MasterAudio.FadeOutSoundGroupOfTransform(CachedTransform, "arcticwind", 10f);
			}

			// Rain loops are faded out in winter whatever the weather.
			if (DarkTonic.MasterAudio.MasterAudio.IsTransformPlayingSoundGroup("rain_light", CachedTransform))
				DarkTonic.MasterAudio.MasterAudio.FadeOutSoundGroupOfTransform(CachedTransform, "rain_light", 10f);

			if (DarkTonic.MasterAudio.MasterAudio.IsTransformPlayingSoundGroup("rain_heavy", CachedTransform))
				DarkTonic.MasterAudio.MasterAudio.FadeOutSoundGroupOfTransform(CachedTransform, "rain_heavy", 10f);
		}
		else if (GameWeather.Instance.weather == GameWeather.WeatherType.LightRain)
		{
			if (DarkTonic.MasterAudio.MasterAudio.IsTransformPlayingSoundGroup("arcticwind", CachedTransform))
				DarkTonic.MasterAudio.MasterAudio.FadeOutSoundGroupOfTransform(CachedTransform, "arcticwind", 10f);

			if (!DarkTonic.MasterAudio.MasterAudio.IsTransformPlayingSoundGroup("rain_light", CachedTransform))
			{
				DarkTonic.MasterAudio.PlaySoundResult soundPlayed = DarkTonic.MasterAudio.MasterAudio.PlaySound3DAtTransform("rain_light", CachedTransform);
				soundPlayed.ActingVariation.VarAudio.spatialBlend = 0f;

				float rainVol1 = soundPlayed.ActingVariation.VarAudio.volume;
				soundPlayed.ActingVariation.VarAudio.volume = 0f;
				soundPlayed.ActingVariation.FadeToVolume(rainVol1, 5f);
			}
		}
		else if (GameWeather.Instance.weather == GameWeather.WeatherType.Rain || GameWeather.Instance.weather == GameWeather.WeatherType.HeavyRain || GameWeather.Instance.weather == GameWeather.WeatherType.StormRain)
		{
			if (DarkTonic.MasterAudio.MasterAudio.IsTransformPlayingSoundGroup("arcticwind", CachedTransform))
				DarkTonic.MasterAudio.MasterAudio.FadeOutSoundGroupOfTransform(CachedTransform, "arcticwind", 10f);

			if (DarkTonic.MasterAudio.MasterAudio.IsTransformPlayingSoundGroup("rain_light", CachedTransform))
				DarkTonic.MasterAudio.MasterAudio.FadeOutSoundGroupOfTransform(CachedTransform, "rain_light", 10f);

			if (!DarkTonic.MasterAudio.MasterAudio.IsTransformPlayingSoundGroup("rain_heavy", CachedTransform))
			{
				DarkTonic.MasterAudio.PlaySoundResult soundPlayed = DarkTonic.MasterAudio.MasterAudio.PlaySound3DAtTransform("rain_heavy", CachedTransform);
				soundPlayed.ActingVariation.VarAudio.spatialBlend = 0f;

				float rainVol2 = soundPlayed.ActingVariation.VarAudio.volume;
				soundPlayed.ActingVariation.VarAudio.volume = 0f;
				soundPlayed.ActingVariation.FadeToVolume(rainVol2, 10f);
			}
		}
		else if (GameWeather.Instance.weather == GameWeather.WeatherType.Clear)
		{
			if (DarkTonic.MasterAudio.MasterAudio.IsTransformPlayingSoundGroup("arcticwind", CachedTransform))
				DarkTonic.MasterAudio.MasterAudio.FadeOutSoundGroupOfTransform(CachedTransform, "arcticwind", 10f);

			if (DarkTonic.MasterAudio.MasterAudio.IsTransformPlayingSoundGroup("rain_light", CachedTransform))
				DarkTonic.MasterAudio.MasterAudio.FadeOutSoundGroupOfTransform(CachedTransform, "rain_light", 10f);

			if (DarkTonic.MasterAudio.MasterAudio.IsTransformPlayingSoundGroup("rain_heavy", CachedTransform))
				DarkTonic.MasterAudio.MasterAudio.FadeOutSoundGroupOfTransform(CachedTransform, "rain_heavy", 10f);
		}

		// Crickets start only at night outside winter but fade out only when night ends, so a loop
		// already playing continues through a winter night.
		if (!DarkTonic.MasterAudio.MasterAudio.IsTransformPlayingSoundGroup("crickets", CachedTransform) && GameWeather.Instance.WeatherIsNight && GameWeather.Instance.season != GameWeather.Season.Winter)
		{
			DarkTonic.MasterAudio.PlaySoundResult soundPlayed = DarkTonic.MasterAudio.MasterAudio.PlaySound3DAtTransform("crickets", CachedTransform);
			soundPlayed.ActingVariation.VarAudio.spatialBlend = 0f;

			float cricketVol1 = soundPlayed.ActingVariation.VarAudio.volume;
			soundPlayed.ActingVariation.VarAudio.volume = 0f;
			soundPlayed.ActingVariation.FadeToVolume(cricketVol1, 20f);
		}
		else if (DarkTonic.MasterAudio.MasterAudio.IsTransformPlayingSoundGroup("crickets", CachedTransform) && !GameWeather.Instance.WeatherIsNight)
		{
			DarkTonic.MasterAudio.MasterAudio.FadeOutSoundGroupOfTransform(CachedTransform, "crickets", 5f);
		}

		if (GameWeather.Instance.WeatherIsNight)
		{
			// After 5 seconds of cooldown each frame has a 1% chance; at 60 frames per second that
			// is about a 45% chance per second.
			if (owlCD > 5f && Random.value <= 0.01f)
			{
				DarkTonic.MasterAudio.PlaySoundResult soundPlayed = DarkTonic.MasterAudio.MasterAudio.PlaySound3DAtTransform("owl", CachedTransform);
				if (soundPlayed != null)
					soundPlayed.ActingVariation.VarAudio.spatialBlend = 0f;

				owlCD = 0;
			}
			
			// At 0.01% per frame, 60 frames per second gives about one howl per 167 seconds on
			// average once the 60-second cooldown has passed.
			if (wolfCD > 60f && Random.value <= 0.0001f)
			{
				DarkTonic.MasterAudio.PlaySoundResult soundPlayed = DarkTonic.MasterAudio.MasterAudio.PlaySound3DAtTransform("wolf_howl", CachedTransform);
				if (soundPlayed != null)
					soundPlayed.ActingVariation.VarAudio.spatialBlend = 0f;

				wolfCD = 0;
			}

			// Cooldowns advance only at night, so daytime pauses them.
			owlCD += Time.deltaTime;
			wolfCD += Time.deltaTime;
		}
	}
}
