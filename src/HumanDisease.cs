/*
 * Holds per-season infection settings for one disease and answers two questions: the current
 * infection percentage, and a yes/no infection draw. Each method reads the current season from the
 * world weather system. Fall and Winter have their own values, and every other season uses the
 * summer fields. Draws come from shuffle bags that are built lazily on first use from the matching
 * percentage. Sleeping outside has separate rates, which rain and, in winter, terrain texture 7
 * can scale up.
 */
using UnityEngine;
using System;

[Serializable]
public class HumanDisease {
	public HumanDiseaseType type;
	public string icon;

	[Tooltip("Only infect with after that delay")]
	public float infectionDelay;

	[Range(0, 100)]
	[Tooltip("Percentage infection rate summer and spring")]
	public int summerInfectionRate;
	/// <summary>
	/// Each bag is built once, from the rate at the time of its first use. Later changes to the
	/// rate fields do not reach a bag that already exists.
	/// </summary>
	private ShuffleBag<bool> summerInfectionBag;

	[Range(0, 100)]
	[Tooltip("Percentage sleep outside infection rate summer and spring")]
	public int summerSleepOSInfectionRate;
	private ShuffleBag<bool> summerSleepOSInfectionBag;

	[Range(0, 100)]
	[Tooltip("Percentage infection rate fall")]
	public int fallInfectionRate;
	private ShuffleBag<bool> fallInfectionBag;

	[Range(0, 100)]
	[Tooltip("Percentage sleep outside infection rate fall")]
	public int fallSleepOSInfectionRate;
	private ShuffleBag<bool> fallSleepOSInfectionBag;

	[Range(0, 100)]
	[Tooltip("Percentage infection rate winter")]
	public int winterInfectionRate;
	private ShuffleBag<bool> winterInfectionBag;

	[Range(0, 100)]
	[Tooltip("Percentage sleep outside infection rate winter")]
	public int winterSleepOSInfectionRate;
	private ShuffleBag<bool> winterSleepOSInfectionBag;

	/// <summary>
	/// The inspector range starts at 1, so a multiplier set there can only keep a rate the same or
	/// raise it.
	/// </summary>
	[Range(1, 10)]
	[Tooltip("Rainmultiplicator infectionrate * multiplicator")]
	public float sleepOutsideRainMultiplicator;

	[Range(1, 10)]
	[Tooltip("WinterTerrainMultiplicator infectionrate * multiplicator")]
	public float sleepOutsideWinterTerrainMultiplicator = 1f;

	[Tooltip("Health loss when infected")]
	public float healthLoss = 0.0001f;

	public float immuneTimeAfterInfection = 300f;

	/// <summary>
	/// Returns the raw percentage for the season, with no draw and no scaling.
	/// </summary>
	public int GetInfectionRate() {
		switch (WorldEventHandler.Instance.WeatherSystem.Get().season) {
			case GameWeather.Season.Fall:
				return fallInfectionRate;
			case GameWeather.Season.Winter:
				return winterInfectionRate;
		}

		return summerInfectionRate;
	}

	public bool GetInfection() {
		switch (WorldEventHandler.Instance.WeatherSystem.Get().season) {
			case GameWeather.Season.Fall:
				// The bag receives true weighted by the rate and false weighted by 100 minus the
				// rate, so the two weights always sum to 100.
				if (fallInfectionBag == null) {
					fallInfectionBag = new ShuffleBag<bool>();
					fallInfectionBag.AddValue(true, fallInfectionRate);
					fallInfectionBag.AddValue(false, 100 - fallInfectionRate);
				}

				return fallInfectionBag.GetValue();
			case GameWeather.Season.Winter:
				if (winterInfectionBag == null) {
					winterInfectionBag = new ShuffleBag<bool>();
					winterInfectionBag.AddValue(true, winterInfectionRate);
					winterInfectionBag.AddValue(false, 100 - winterInfectionRate);
				}

				return winterInfectionBag.GetValue();
		}

		// Any season not matched above, including spring, falls through to the summer bag.
		if (summerInfectionBag == null) {
			summerInfectionBag = new ShuffleBag<bool>();
			summerInfectionBag.AddValue(true, summerInfectionRate);
			summerInfectionBag.AddValue(false, 100 - summerInfectionRate);
		}

		return summerInfectionBag.GetValue();
	}

	public bool GetSleepOutsideInfection() {
		switch (WorldEventHandler.Instance.WeatherSystem.Get().season) {
			case GameWeather.Season.Fall:
				if (fallSleepOSInfectionBag == null) {
					fallSleepOSInfectionBag = new ShuffleBag<bool>();
					fallSleepOSInfectionBag.AddValue(true, fallSleepOSInfectionRate);
					fallSleepOSInfectionBag.AddValue(false, 100 - fallSleepOSInfectionRate);
				}

				return fallSleepOSInfectionBag.GetValue();
			case GameWeather.Season.Winter:
				if (winterSleepOSInfectionBag == null) {
					winterSleepOSInfectionBag = new ShuffleBag<bool>();
					winterSleepOSInfectionBag.AddValue(true, winterSleepOSInfectionRate);
					winterSleepOSInfectionBag.AddValue(false, 100 - winterSleepOSInfectionRate);
				}

				return winterSleepOSInfectionBag.GetValue();
		}

		if (summerSleepOSInfectionBag == null) {
			summerSleepOSInfectionBag = new ShuffleBag<bool>();
			summerSleepOSInfectionBag.AddValue(true, summerSleepOSInfectionRate);
			summerSleepOSInfectionBag.AddValue(false, 100 - summerSleepOSInfectionRate);
		}

		return summerSleepOSInfectionBag.GetValue();
	}

	/// <summary>
	/// Only winter is scaled. On terrain texture 7 the winter rate is multiplied by
	/// sleepOutsideWinterTerrainMultiplicator and truncated, so 30 × 1.5 gives 45.
	/// </summary>
	public int GetSleepOutsideInfectionRate(int terrainTexture) {
		float terrainMultiplicator = 1;

		switch (WorldEventHandler.Instance.WeatherSystem.Get().season) {
			case GameWeather.Season.Fall:
				return fallSleepOSInfectionRate;
			case GameWeather.Season.Winter:
				// On any other texture the multiplier stays 1 and the winter rate is returned
				// unchanged.
				terrainMultiplicator = terrainTexture == 7 ? sleepOutsideWinterTerrainMultiplicator : 1;
				return (int)(winterSleepOSInfectionRate * terrainMultiplicator);
		}

		return summerSleepOSInfectionRate;
	}

	/// <summary>
	/// Same selection as the method above, but with the rain multiplier applied. Each result is
	/// capped at 100 before truncation to int.
	/// </summary>
	public int GetSleepOutsideInfectionRateWithRain(int terrainTexture) {
		float terrainMultiplicator = 1;

		switch (WorldEventHandler.Instance.WeatherSystem.Get().season) {
			case GameWeather.Season.Fall:
				// For example, a fall rate of 40 with rain 3 gives 120, which returns 100. A rate
				// of 25 with rain 1.5 gives 37.5, which truncates to 37.
				if (fallSleepOSInfectionRate * sleepOutsideRainMultiplicator > 100) {
					return 100;
				}
				return (int)(fallSleepOSInfectionRate * sleepOutsideRainMultiplicator);
			case GameWeather.Season.Winter:
				terrainMultiplicator = terrainTexture == 7 ? sleepOutsideWinterTerrainMultiplicator : 1;
				if (winterSleepOSInfectionRate * terrainMultiplicator * sleepOutsideRainMultiplicator > 100) {
					return 100;
				}
				return (int)(winterSleepOSInfectionRate * terrainMultiplicator * sleepOutsideRainMultiplicator);
		}

		if (summerSleepOSInfectionRate * sleepOutsideRainMultiplicator > 100) {
			return 100;
		}

		return (int)(summerSleepOSInfectionRate * sleepOutsideRainMultiplicator);
	}
}
