/*
 * Runs an in-game clock, calendar and weather cycle as a singleton component. Each frame Update
 * clears weather whose duration has run out, rolls new seasonal weather at most every 600 units of
 * GameManager.InGameTimeGone, advances the clock through CalculateTime and drives season texture
 * blends through BlendSeason. The clock is a single fraction of a day, startTime. Hours, minutes,
 * day or night, the sun angle, sun intensity and the ambient colour are derived from it, and it is
 * rolled into days, months and years. Weather state is shared through weather, t and thunderTime:
 * thunder flashes are queued and faded into the ambient light, while particle counts and sun
 * intensity step toward per-weather targets, showing rain outside winter and snow in winter.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.ComponentModel;
using System.Xml.Linq;
using DarkTonic.MasterAudio;
using AdvancedInspector;
using GameUtils;
using System.Threading;


/// <summary>
/// Start overrides BaseClass.Start, and DoThunder plays its sound at the inherited CachedTransform.
/// </summary>
[AdvancedInspector(generateDescriptor = false, useBinder = false)]
public class GameWeather : BaseClass {

    #region Var

    public enum DayTime { Day, Night }
    public enum Season { Spring, Summer, Fall, Winter, };
    /// <summary>
    /// Values start at 1. Start and Reset set Clear, and every other value counts as rain in
    /// IsRaining and drives particles in FadeInWeatherType.
    /// </summary>
    public enum WeatherType { Clear = 1, LightRain = 2, Rain = 3, HeavyRain = 4, StormRain = 5 };

    #region Variables

    #region Generals

    /// <summary>
    /// Whole minute and hour, derived from startTime each frame by CalculateTimes. hourCounter can
    /// read 24 for one frame before the midnight rollover.
    /// </summary>
    [Inspect("IsGeneralsConfig")]
    [Space(5)]
    public int minuteCounter = 0;
    [Inspect("IsGeneralsConfig")]
    public int hourCounter = 0;
    [Inspect("IsGeneralsConfig")]
    public DayTime dayTime = DayTime.Day;
    [Inspect("IsGeneralsConfig")]
    public Season season = Season.Spring;
    /// <summary>
    /// Season whose look is currently shown. It differs from season while BlendSeason runs a
    /// transition, and takes season's value when the blend completes.
    /// </summary>
    public Season lastSeason;
    [Inspect("IsGeneralsConfig")]
    [Space(10)]
    public WeatherType weather;
    /// <summary>
    /// Weather seen on the previous Update. When weather differs from it, Update stores the current
    /// ambient in lastAmbient as the start colour of the weather fade.
    /// </summary>
    public WeatherType weatherBefore;

    [Inspect("IsGeneralsConfig")]
    [Space(10)]
    public Color MorningAmbientLight;
    [Inspect("IsGeneralsConfig")]
    public Color MiddayAmbientLight;
    [Inspect("IsGeneralsConfig")]
    public Color DuskAmbientLight;
    [Inspect("IsGeneralsConfig")]
    public Color NightAmbientLight;
    [Inspect("IsGeneralsConfig")]
    public Color SunMorning;
    [Inspect("IsGeneralsConfig")]
    public Color SunDay;
    [Inspect("IsGeneralsConfig")]
    public Color SunDusk;
    [Inspect("IsGeneralsConfig")]
    public Color SunNight;
    [Inspect("IsGeneralsConfig")]
    [Space(10)]
    public Light sun;
    [Inspect("IsGeneralsConfig")]
    public ParticleSystem rain;
    [Inspect("IsGeneralsConfig")]
    public ParticleSystem dropletImpacts;
    [Inspect("IsGeneralsConfig")]
    public ParticleSystem flurries;
    [Inspect("IsGeneralsConfig")]
    public ParticleSystem flurriesFast;
    /// <summary>
    /// Cached from sun in Start; CalculateTime rotates it every frame.
    /// </summary>
    public Transform sunTransform;

    /// <summary>
    /// Weather-dependent sun strength stepped by FadeInWeatherType. The light's intensity is this
    /// value times the daylight factor calculate2.
    /// </summary>
    public float sunIntensity = 0f;
    [Inspect("IsGeneralsConfig")]
    [Space(10)]
    public float maxSunIntensity;

    [Inspect("IsGeneralsConfig")]
    public int dayCounter = 1;
    [Inspect("IsGeneralsConfig")]
    public int monthCounter = 1;
    [Inspect("IsGeneralsConfig")]
    public int yearCounter = 1;

    /// <summary>
    /// Converted to startTime in Start and Reset; for example 9 gives 9 / 24 = 0.375 of a day.
    /// </summary>
    [Inspect("IsGeneralsConfig")]
    [Space(10)]
    [RangeValue(0, 24)]
    public int startHour = 9;
    /// <summary>
    /// Month 1 to 4 maps to Spring, Summer, Fall and Winter.
    /// </summary>
    [Inspect("IsGeneralsConfig")]
    [RangeValue(1, 4)]
    public int startMonth = 1;
    /// <summary>
    /// Whole hours, both ends inclusive, in which the clock advances at dayLength speed.
    /// </summary>
    [Inspect("IsGeneralsConfig")]
    [RangeValue(0, 24)]
    public AdvancedInspector.RangeInt dayTimeRange = new AdvancedInspector.RangeInt(6, 17);
    /// <summary>
    /// With 40, startTime grows by 1 / (40 * 60) = 1/2400 per second, so one in-game hour (1/24 of
    /// a day) takes 100 seconds.
    /// </summary>
    [Inspect("IsGeneralsConfig")]
    public int dayLength = 40;
    [Inspect("IsGeneralsConfig")]
    [RangeValue(0, 24)]
    public AdvancedInspector.RangeInt nightTimeRange = new AdvancedInspector.RangeInt(18, 5);
    /// <summary>
    /// With 30, one in-game hour at night takes 75 seconds.
    /// </summary>
    [Inspect("IsGeneralsConfig")]
    public int nightLength = 30;
    [Inspect("IsGeneralsConfig")]
    [Space(10)]
    public int numberOfDaysInMonth = 30;
    [Inspect("IsGeneralsConfig")]
    public int numberOfMonthsInYear = 4;
    /// <summary>
    /// Fractional hour, startTime * 24; for example 0.5 gives 12.
    /// </summary>
    [Inspect("IsGeneralsConfig")]
    public float Hour = 0f;
    [Inspect("IsGeneralsConfig")]
    public float Minute = 0;
    /// <summary>
    /// Fraction of the day elapsed, 0 at midnight. Every derived clock value and the sun angle come
    /// from it, and it is reset to 0 once Hour reaches 24.
    /// </summary>
    [Inspect("IsGeneralsConfig")]
    public float startTime;
    /// <summary>
    /// While set, CalculateTimes stops advancing startTime, but derived values, weather and blends
    /// keep updating.
    /// </summary>
    public static bool blockTime = false;

    /// <summary>
    /// Start colour of the FadeInWeatherAmbient lerp, captured by Update on each weather change.
    /// </summary>
    public Color lastAmbient;
    /// <summary>
    /// Ambient colour at the end of CalculateTime, after any thunder fade has been applied.
    /// </summary>
    public Color currentAmbient;

    #endregion

    #region WeatherTypes

    #region LightRain

    [Inspect("IsWeatherTypesConfig")]
    [Title(FontStyle.Bold, "Light Rain")]
    public int lightRainIntensity = 500;
    [Inspect("IsWeatherTypesConfig")]
    public float maxLightRainSunIntensity = 0.6f;
    [Inspect("IsWeatherTypesConfig")]
    [RangeValue(0, 1)]
    public float lightRainThunderChance = 0.1f;
    [Inspect("IsWeatherTypesConfig")]
    [RangeValue(0, 1)]
    public float lightRainLightningChance = 0.1f;

    #endregion

    #region Rain

    [Inspect("IsWeatherTypesConfig")]
    [Title(FontStyle.Bold, "Rain")]
    public int rainIntensity = 1500;
    /// <summary>
    /// Floor for rain: sunIntensity falls 0.0015 per call until it reaches this value, and is set
    /// straight up to it when below. The heavy and storm levels work the same way.
    /// </summary>
    [Inspect("IsWeatherTypesConfig")]
    public float maxRainSunIntensity = 0.3f;
    [Inspect("IsWeatherTypesConfig")]
    [RangeValue(0, 1)]
    public float rainThunderChance = 0.1f;
    [Inspect("IsWeatherTypesConfig")]
    [RangeValue(0, 1)]
    public float rainLightningChance = 0.1f;

    #endregion

    #region Heavy Rain

    [Inspect("IsWeatherTypesConfig")]
    [Title(FontStyle.Bold, "Heavy Rain")]
    public int heavyRainIntensity = 2000;
    [Inspect("IsWeatherTypesConfig")]
    public float maxHeavyRainSunIntensity = 0.2f;
    [Inspect("IsWeatherTypesConfig")]
    [RangeValue(0, 1)]
    public float heavyRainThunderChance = 0.1f;
    [Inspect("IsWeatherTypesConfig")]
    [RangeValue(0, 1)]
    public float heavyRainLightningChance = 0.1f;

    #endregion

    #region Strom Rain

    [Inspect("IsWeatherTypesConfig")]
    [Title(FontStyle.Bold, "Storm Rain")]
    public int stormRainIntensity = 2000;
    [Inspect("IsWeatherTypesConfig")]
    public float maxStormRainSunIntensity = 0.2f;
    [Inspect("IsWeatherTypesConfig")]
    [RangeValue(0, 1)]
    public float stormRainThunderChance = 0.1f;
    [Inspect("IsWeatherTypesConfig")]
    [RangeValue(0, 1)]
    public float stormRainLightningChance = 0.1f;

    #endregion

    #region Snow

    [Inspect("IsWeatherTypesConfig")]
    [Title(FontStyle.Bold, "Light Snow")]
    [Space(10)]
    public float lightSnowFallSpeed = 1f;
    [Inspect("IsWeatherTypesConfig")]
    [Title(FontStyle.Bold, "Snow")]
    public float snowFallSpeed = 5f;
    [Inspect("IsWeatherTypesConfig")]
    [Title(FontStyle.Bold, "Heavy Snow")]
    public float heavySnowFallSpeed = 10f;
    [Inspect("IsWeatherTypesConfig")]
    [Title(FontStyle.Bold, "Storm Snow")]
    public float stormSnowFallSpeed = 15f;
    /// <summary>
    /// Moves 0.01 per FadeInWeatherType call toward the current target and never drops below 1.
    /// </summary>
    private float currentSnowFallSpeed = 1f;

    #endregion

    #region Thunder

    /// <summary>
    /// DoThunder queues at least min and at most max flashes per call.
    /// </summary>
    [Inspect("IsWeatherTypesConfig")]
    [Space(10)]
    [RangeValue(1, 10)]
    [Title(FontStyle.Bold, "Thunder")]
    public AdvancedInspector.RangeInt amountThunderFlashes = new AdvancedInspector.RangeInt(1, 2);
    /// <summary>
    /// Seconds each queued flash takes to fade in and out.
    /// </summary>
    [Inspect("IsWeatherTypesConfig")]
    [RangeValue(0, 5)]
    public RangeFloat thunderFlashLength = new RangeFloat(0.1f, 0.2f);

    #endregion

    #region Terrain

    [Inspect("IsWeatherTypesConfig")]
    [Title(FontStyle.Bold, "Terrain")]
    public float maxTerrainWinterStrength = 0.4f;

    #endregion

    #endregion

    #region Seasons

    public float secondsGone = 0f;

    /// <summary>
    /// Seconds a season transition takes. seasonBlendT grows by deltaTime / seasonBlendTime, so 20
    /// gives 20 seconds at any frame rate.
    /// </summary>
    [Inspect("IsSeasonBlends")]
    [Space(5)]
    public float seasonBlendTime = 20;
    /// <summary>
    /// Materials whose textures are swapped and blended on season changes. Entries can be added and
    /// removed at runtime through AddBlendItem and RemoveBlendItem.
    /// </summary>
    [Inspect("IsSeasonBlends")]
    [Expandable]
    public List<BlendItem> blendItems = new List<BlendItem>();
    
    #endregion    

    #region Chances

    #region Spring

    /// <summary>
    /// Percent chance of this weather at each seasonal roll in RandomWeather. 0 disables it and 100
    /// always wins its roll.
    /// </summary>
    [Inspect("IsChancesConfig")]
    [Space(5)]
    [RangeValue(0, 100)]
    [Title(FontStyle.Bold, "Spring")]
    public int lightRainSpring = 0;
    /// <summary>
    /// Inclusive duration range, in GameManager.InGameTimeGone units, drawn when this weather
    /// starts.
    /// </summary>
    [Inspect("IsChancesConfig")]
    public int lightRainSpringMinTime = 60;
    [Inspect("IsChancesConfig")]
    public int lightRainSpringMaxTime = 300;

    [Inspect("IsChancesConfig")]
    [RangeValue(0, 100)]
    public int rainSpring = 0;
    [Inspect("IsChancesConfig")]
    public int rainSpringMinTime = 60;
    [Inspect("IsChancesConfig")]
    public int rainSpringMaxTime = 300;

    [Inspect("IsChancesConfig")]
    [RangeValue(0, 100)]
    public int heavyRainSpring = 0;
    [Inspect("IsChancesConfig")]
    public int heavyRainSpringMinTime = 60;
    [Inspect("IsChancesConfig")]
    public int heavyRainSpringMaxTime = 300;

    [Inspect("IsChancesConfig")]
    [RangeValue(0, 100)]
    public int stormRainSpring = 0;
    [Inspect("IsChancesConfig")]
    public int stormRainSpringMinTime = 60;
    [Inspect("IsChancesConfig")]
    public int stormRainSpringMaxTime = 300;

    #endregion

    #region Summer

    /// <summary>
    /// Same layout as Spring, used while season is Summer.
    /// </summary>
    [Inspect("IsChancesConfig")]
    [Space(5)]
    [RangeValue(0, 100)]
    [Title(FontStyle.Bold, "Summer")]
    public int lightRainSummer = 0;
    [Inspect("IsChancesConfig")]
    public int lightRainSummerMinTime = 60;
    [Inspect("IsChancesConfig")]
    public int lightRainSummerMaxTime = 300;

    [Inspect("IsChancesConfig")]
    [RangeValue(0, 100)]
    public int rainSummer = 0;
    [Inspect("IsChancesConfig")]
    public int rainSummerMinTime = 60;
    [Inspect("IsChancesConfig")]
    public int rainSummerMaxTime = 300;

    [Inspect("IsChancesConfig")]
    [RangeValue(0, 100)]
    public int heavyRainSummer = 0;
    [Inspect("IsChancesConfig")]
    public int heavyRainSummerMinTime = 60;
    [Inspect("IsChancesConfig")]
    public int heavyRainSummerMaxTime = 300;

    [Inspect("IsChancesConfig")]
    [RangeValue(0, 100)]
    public int stormRainSummer = 0;
    [Inspect("IsChancesConfig")]
    public int stormRainSummerMinTime = 60;
    [Inspect("IsChancesConfig")]
    public int stormRainSummerMaxTime = 300;

    #endregion

    #region Fall

    /// <summary>
    /// Same layout as Spring, used while season is Fall.
    /// </summary>
    [Inspect("IsChancesConfig")]
    [Space(5)]
    [RangeValue(0, 100)]
    [Title(FontStyle.Bold, "Fall")]
    public int lightRainFall = 0;
    [Inspect("IsChancesConfig")]
    public int lightRainFallMinTime = 60;
    [Inspect("IsChancesConfig")]
    public int lightRainFallMaxTime = 300;

    [Inspect("IsChancesConfig")]
    [RangeValue(0, 100)]
    public int rainFall = 0;
    [Inspect("IsChancesConfig")]
    public int rainFallMinTime = 60;
    [Inspect("IsChancesConfig")]
    public int rainFallMaxTime = 300;

    [Inspect("IsChancesConfig")]
    [RangeValue(0, 100)]
    public int heavyRainFall = 0;
    [Inspect("IsChancesConfig")]
    public int heavyRainFallMinTime = 60;
    [Inspect("IsChancesConfig")]
    public int heavyRainFallMaxTime = 300;

    [Inspect("IsChancesConfig")]
    [RangeValue(0, 100)]
    public int stormRainFall = 0;
    [Inspect("IsChancesConfig")]
    public int stormRainFallMinTime = 60;
    [Inspect("IsChancesConfig")]
    public int stormRainFallMaxTime = 300;

    #endregion

    #region Winter

    /// <summary>
    /// Same layout as Spring, used while season is Winter; the weather shows as snow in this
    /// season.
    /// </summary>
    [Inspect("IsChancesConfig")]
    [Space(5)]
    [RangeValue(0, 100)]
    [Title(FontStyle.Bold, "Winter")]
    public int lightRainWinter = 0;
    [Inspect("IsChancesConfig")]
    public int lightRainWinterMinTime = 60;
    [Inspect("IsChancesConfig")]
    public int lightRainWinterMaxTime = 300;

    [Inspect("IsChancesConfig")]
    [RangeValue(0, 100)]
    public int rainWinter = 0;
    [Inspect("IsChancesConfig")]
    public int rainWinterMinTime = 60;
    [Inspect("IsChancesConfig")]
    public int rainWinterMaxTime = 300;

    [Inspect("IsChancesConfig")]
    [RangeValue(0, 100)]
    public int heavyRainWinter = 0;
    [Inspect("IsChancesConfig")]
    public int heavyRainWinterMinTime = 60;
    [Inspect("IsChancesConfig")]
    public int heavyRainWinterMaxTime = 300;

    [Inspect("IsChancesConfig")]
    [RangeValue(0, 100)]
    public int stormRainWinter = 0;
    [Inspect("IsChancesConfig")]
    public int stormRainWinterMinTime = 60;
    [Inspect("IsChancesConfig")]
    public int stormRainWinterMaxTime = 300;

    /// <summary>
    /// Copies of the current season's chances and durations, filled by RandomWeather before it
    /// rolls.
    /// </summary>
    private int lightRainSeason, lightRainSeasonMinTime, lightRainSeasonMaxTime;
    private int rainSeason, rainSeasonMinTime, rainSeasonMaxTime;
    private int heavyRainSeason, heavyRainSeasonMinTime, heavyRainSeasonMaxTime;
    private int stormRainSeason, stormRainSeasonMinTime, stormRainSeasonMaxTime;

    #endregion


    /// <summary>
    /// True for every non-Clear weather, including in winter, when the weather shows as snow and
    /// the rain particles are held at 0.
    /// </summary>
    public bool IsRaining {
        get {
            if (weather != WeatherType.Clear) {
                return true;
            }
            return false;
        }        
    }

    #endregion


    #endregion

    #endregion

    #region Properties

    /// <summary>
    /// Returns the hours gone in game
    /// </summary>
    [Inspect("IsGeneralsConfig")]
    public int HoursInGame {
        // Example with 30 days and 4 months: year 1, month 2, day 3, hour 5 gives 5 + 2 * 24 + 1 *
        // 29 * 24 = 749.
        get {
            // A month runs from day 1 to numberOfDaysInMonth - 1, as CalculateTimes counts it.
            return hourCounter + ((dayCounter - 1) * 24) + ((monthCounter - 1) * (numberOfDaysInMonth - 1) * 24) + ((yearCounter - 1) * numberOfMonthsInYear * (numberOfDaysInMonth - 1) * 24);
        }
    }

    
    /// <summary>
    /// True once the weather ambient fade t has finished. The day-curve ambient and the thunder
    /// rolls wait for the same condition.
    /// </summary>
    public bool WeatherBlended {
        get{
            if(t >= 1)
                return true;
            return false;
        }
    }
    /// <summary>
    /// Time as string
    /// </summary>
    public string TimeFormated {
        // Builds a time on the default date (year 1, January 1) and formats it with the current
        // culture's short time pattern "t". An hourCounter of 24 is out of range for DateTime, so
        // it throws and an empty string is returned.
        get {
            try {
                DateTime dt1 = new DateTime();
                DateTime d2 = new DateTime(dt1.Year, dt1.Month, dt1.Day, hourCounter, minuteCounter, 0);
                string str = d2.ToString("t");
                return str;
            } catch (Exception) {
                return string.Empty;
            }
        }
    }

    protected ReliefTerrain m_RTerrain;
    /// <summary>
    /// Searches the scene once and caches the ReliefTerrain. While none exists, it searches again
    /// on each access and returns null.
    /// </summary>
    public ReliefTerrain TerrainWeather {
        get {
            if (m_RTerrain == null) {
                m_RTerrain = FindObjectOfType(typeof(ReliefTerrain)) as ReliefTerrain;
            }
            return m_RTerrain;
        }
    }

    #endregion

    #region Events

    /// <summary>
    /// Virtual value hooks that derived classes can override. Here they expose this component,
    /// treat winter as freezing, and report night from dayTime.
    /// </summary>
    protected virtual GameWeather OnValue_WeatherSystem {
        get {
            return this;
        }
    }

    protected virtual bool OnValue_WeatherIsFreezing {
        get {
            if (season == Season.Winter) {
                return true;
            }
            return false;
        }
    }

    protected virtual bool OnValue_WeatherIsNight {
        get {
            if (dayTime == DayTime.Night) {
                return true;
            }
            return false;
        }
    }

    public bool WeatherIsNight {
        get {
            if (dayTime == DayTime.Night) {
                return true;
            }
            return false;
        }
    }
    #endregion

    #region Methods

    /// <summary>
    /// True only from 6:30 to 6:59, since hourCounter must be 6 and minuteCounter 30 or more.
    /// </summary>
    protected virtual bool OnValue_WeatherBeforeDay {
        get {
            if (hourCounter >= 6 && minuteCounter >= 30 && hourCounter < 7) {
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// Registers this component as the singleton before any Start runs.
    /// </summary>
    private void Awake() {
        GameWeather.Instance = this;
    }

    /// <summary>
    /// Season and lastSeason come from startMonth. Month 1 gives Spring for both, so no transition
    /// runs. Month 3 gives Fall with lastSeason Summer, so BlendSeason starts a Summer-to-Fall
    /// blend once hourCounter reaches 7. The sun light must be assigned, because its transform is
    /// cached here.
    /// </summary>
    protected override void Start() {
        terrain = Terrain.activeTerrain;
        seasonBlendT = 0;
        sunTransform = sun.transform;
        dayCounter = 1;
        monthCounter = 1;
        yearCounter = 1;
        weather = WeatherType.Clear;
        weatherBefore = weather;

        monthCounter = startMonth;
        season = (Season)(monthCounter - 1);
        lastSeason = (monthCounter != 1) ? (Season)(monthCounter - 2) : 0;

        startTime = startHour / 24.0f;
    }
    /// <summary>
    /// Set in Awake and read by the static members and by BlendItem.GetTexture.
    /// </summary>
    public static GameWeather Instance;
    /// <summary>
    /// Rewinds calendar, clock and weather to the configured start, as Start does. It zeroes the
    /// particle counts so rain and snow restart from nothing; the snow speed of 0 is lifted to 1 on
    /// the next FadeInWeatherType call. It does nothing if no instance has woken.
    /// </summary>
    public static void Reset() {
        if (Instance == null)
            return;

        Instance.lastRandomWeather = 0;
        
        Instance.dayCounter = 1;
        Instance.monthCounter = 1;
        Instance.yearCounter = 1;
        Instance.monthCounter = Instance.startMonth;
        Instance.season = (Season)(Instance.monthCounter - 1);
        Instance.lastSeason = Instance.monthCounter != 1 ? (Season)(Instance.monthCounter - 2) : 0;

        Instance.startTime = Instance.startHour / 24.0f;

        Instance.weather = WeatherType.Clear;
        Instance.currentSnowFallSpeed = 0f;
        Instance.currentSnowIntensity = 0;
        Instance.currentRainIntensity = 0;
    }
    
    /// <summary>
    /// Shows season s on every registered material with no blend. GetTexture still substitutes
    /// lastSeason on day 1 before 7:00.
    /// </summary>
    public static void StartSeason(Season s) {

        for (int i = 0; i < Instance.blendItems.Count; i++) {
            Instance.blendItems[i].material.SetTexture("_MainTex", Instance.blendItems[i].GetTexture(s));
            Instance.blendItems[i].material.SetTexture("_BlendTex", null);
            Instance.blendItems[i].material.SetFloat("_valLerp", 0);
        }
    }
    
    /// <summary>
    /// Called by Update at most once every 600 units of InGameTimeGone.
    /// </summary>
    private void RandomWeather() {
        if (!GameManager.GameStarted)
            return;

        if (season == Season.Spring) {
            lightRainSeason = lightRainSpring;
            lightRainSeasonMinTime = lightRainSpringMinTime;
            lightRainSeasonMaxTime = lightRainSpringMaxTime;
            rainSeason = rainSpring;
            rainSeasonMinTime = rainSpringMinTime;
            rainSeasonMaxTime = rainSpringMaxTime;
            heavyRainSeason = heavyRainSpring;
            heavyRainSeasonMinTime = heavyRainSpringMinTime;
            heavyRainSeasonMaxTime = heavyRainSpringMaxTime;
            stormRainSeason = stormRainSpring;
            stormRainSeasonMinTime = stormRainSpringMinTime;
            stormRainSeasonMaxTime = stormRainSpringMaxTime;
        }
        else if (season == Season.Summer) {
            lightRainSeason = lightRainSummer;
            lightRainSeasonMinTime = lightRainSummerMinTime;
            lightRainSeasonMaxTime = lightRainSummerMaxTime;
            rainSeason = rainSummer;
            rainSeasonMinTime = rainSummerMinTime;
            rainSeasonMaxTime = rainSummerMaxTime;
            heavyRainSeason = heavyRainSummer;
            heavyRainSeasonMinTime = heavyRainSummerMinTime;
            heavyRainSeasonMaxTime = heavyRainSummerMaxTime;
            stormRainSeason = stormRainSummer;
            stormRainSeasonMinTime = stormRainSummerMinTime;
            stormRainSeasonMaxTime = stormRainSummerMaxTime;
        }
        else if (season == Season.Fall) {
            lightRainSeason = lightRainFall;
            lightRainSeasonMinTime = lightRainFallMinTime;
            lightRainSeasonMaxTime = lightRainFallMaxTime;
            rainSeason = rainFall;
            rainSeasonMinTime = rainFallMinTime;
            rainSeasonMaxTime = rainFallMaxTime;
            heavyRainSeason = heavyRainFall;
            heavyRainSeasonMinTime = heavyRainFallMinTime;
            heavyRainSeasonMaxTime = heavyRainFallMaxTime;
            stormRainSeason = stormRainFall;
            stormRainSeasonMinTime = stormRainFallMinTime;
            stormRainSeasonMaxTime = stormRainFallMaxTime;
        }
        else if (season == Season.Winter) {
            lightRainSeason = lightRainWinter;
            lightRainSeasonMinTime = lightRainWinterMinTime;
            lightRainSeasonMaxTime = lightRainWinterMaxTime;
            rainSeason = rainWinter;
            rainSeasonMinTime = rainWinterMinTime;
            rainSeasonMaxTime = rainWinterMaxTime;
            heavyRainSeason = heavyRainWinter;
            heavyRainSeasonMinTime = heavyRainWinterMinTime;
            heavyRainSeasonMaxTime = heavyRainWinterMaxTime;
            stormRainSeason = stormRainWinter;
            stormRainSeasonMinTime = stormRainWinterMinTime;
            stormRainSeasonMaxTime = stormRainWinterMaxTime;
        }

        // Weather that is still running is never replaced; rolling proceeds only after its length
        // has passed.
        if (GameManager.InGameTimeGone - lastWeatherChange < currentWeatherLength)
            return;

        // Each roll draws an integer from 0 to 100 inclusive, so a chance c succeeds with
        // probability (c + 1) / 101; 50 gives 51/101. Stronger weather is rolled first and the
        // first success wins. If every roll fails, the weather is left as it is. Int Random.Range
        // excludes its upper bound, hence MaxTime + 1.
        if (stormRainSeason != 0 && UnityEngine.Random.Range(0, 101) <= stormRainSeason) {
            StartWeather(WeatherType.StormRain, UnityEngine.Random.Range(stormRainSeasonMinTime, stormRainSeasonMaxTime + 1));
        }
        else if (heavyRainSeason != 0 && UnityEngine.Random.Range(0, 101) <= heavyRainSeason) {
            StartWeather(WeatherType.HeavyRain, UnityEngine.Random.Range(heavyRainSeasonMinTime, heavyRainSeasonMaxTime + 1));
        }
        else if (rainSeason != 0 && UnityEngine.Random.Range(0, 101) <= rainSeason) {
            StartWeather(WeatherType.Rain, UnityEngine.Random.Range(rainSeasonMinTime, rainSeasonMaxTime + 1));
        }
        else if (lightRainSeason != 0 && UnityEngine.Random.Range(0, 101) <= lightRainSeason) {
            StartWeather(WeatherType.LightRain, UnityEngine.Random.Range(lightRainSeasonMinTime, lightRainSeasonMaxTime + 1));
        }

    }

    /// <summary>
    /// Records the start time and duration that Update compares against InGameTimeGone to clear the
    /// weather.
    /// </summary>
    private void StartWeather(WeatherType type, int time) {
        this.lastWeatherChange = GameManager.InGameTimeGone;
        this.currentWeatherLength = time;
        this.weather = type;
    }

    private void ClearWeather() {
        weather = WeatherType.Clear;
    }

    #region Timer

    /// <summary>
    /// Expiry of the running weather is lastWeatherChange + currentWeatherLength. lastRandomWeather
    /// is when RandomWeather was last called.
    /// </summary>
    public int currentWeatherLength = 0;
    public float lastWeatherChange = 0;
    public float lastRandomWeather = 0;
        
    /// <summary>
    /// Expired weather is cleared before the ambient snapshot, so clearing also records
    /// lastAmbient. CalculateTime runs before BlendSeason, so the blend sees this frame's season
    /// and hourCounter.
    /// </summary>
    private void Update() {
        if (!GameManager.GameStarted)
            return;
        
        if (weather != WeatherType.Clear && lastWeatherChange + currentWeatherLength <= GameManager.InGameTimeGone) {
            ClearWeather();
        }
        
        //reset the sun ambient

        if (weather != weatherBefore) {
            // Captured once per change as the start colour of the weather fade.
            lastAmbient = RenderSettings.ambientLight;
            weatherBefore = weather;
        }
        //random weather
        if (lastRandomWeather + 600 <= GameManager.InGameTimeGone) {
            // Runs every 600 units whatever the outcome; a call while weather is running does
            // nothing, because RandomWeather returns early.
            RandomWeather();
            this.lastRandomWeather = GameManager.InGameTimeGone;
        }

        CalculateTime();

        BlendSeason();
    }

    #region Reliefterrain

    /// <summary>
    /// Matches blend items by material name rather than by identity, so a clone carrying its
    /// source's name pairs with the source. Each matching biome entry takes the clone and is
    /// blended at once to its blendToSeason texture.
    /// </summary>
    public void AddClonedMaterial(Biome biom,Material mat) {
        for (int i = 0; i < blendItems.Count; i++) {
            if (blendItems[i].material.name == mat.name) {
                for(int j = 0;j < blendItems[i].biomBlendItems.Length;j++) {
                    if(blendItems[i].biomBlendItems[j].biom == biom) {
                        blendItems[i].biomBlendItems[j].clonedMaterial = mat;
                        blendItems[i].InstantBlendClonedBiom(biom);
                    }
                }
                
            }
        }
    }

    /// <summary>
    /// Per-season textures for one material. Blend writes _MainTex, _BlendTex and _valLerp on
    /// material itself, not on InstanceMaterial.
    /// </summary>
    [Serializable]
    [AdvancedInspector]
    public class BlendItem {

        [Inspect()]
        public Material material;

        Material instanceMaterial;
        /// <summary>
        /// Creates one copy of material on first access and reuses it afterwards; the seasonal
        /// blend methods do not touch it.
        /// </summary>
        public Material InstanceMaterial {
            get {
                if (instanceMaterial == null) {
                    instanceMaterial = Instantiate(material);
                }
                return instanceMaterial;
            }
        }

        [Inspect()]
        public int index = 0;

        /// <summary>
        /// Sets the textures, then the blend value. BlendSeason calls the two parts separately,
        /// setting textures once per transition while changing the value every frame.
        /// </summary>
        public void Blend(Season fromSeason, Season toSeason, float val) {
            BlendTexture(fromSeason, toSeason);
            BlendValue(val);
        }

        public void BlendTexture(Season fromSeason, Season toSeason) {
            material.SetTexture("_MainTex", GetTexture(fromSeason));
            material.SetTexture("_BlendTex", GetTexture(toSeason));
        }

        public void BlendValue(float val) {
            material.SetFloat("_valLerp", val);            
        }

        [Inspect()]
        public Texture2D burnTexture;
        [Inspect()]
        [Expandable]
        public SeasonTexture[] seasonTextures;

        [Inspect()]
        [Tooltip("If some biom is already in a blendState (like snow bioms) then instant blend to it")]
        [Expandable]
        public BiomBlendItem[] biomBlendItems;

        public Texture2D GetBurnTexture() {
            return burnTexture;
        }

        /// <summary>
        /// On day 1 before 7:00, the requested season is replaced by lastSeason, matching
        /// BlendSeason, which starts a transition only from 7:00. Returns null when no entry
        /// matches.
        /// </summary>
        public Texture2D GetTexture(Season season) {

            if (GameWeather.Instance.dayCounter == 1 && GameWeather.Instance.hourCounter < 7) {
                season = GameWeather.Instance.lastSeason;
            }

            for (int i = 0; i < seasonTextures.Length; i++) {
                if (seasonTextures[i].season == season) {
                    return seasonTextures[i].texture;
                }
            }
            return null;
        }

        /// <summary>
        /// Same lookup without the day-1 substitution.
        /// </summary>
        public Texture2D GetExplicitTexture(Season season) {
            for (int i = 0; i < seasonTextures.Length; i++) {
                if (seasonTextures[i].season == season) {
                    return seasonTextures[i].texture;
                }
            }
            return null;
        }

        /// <summary>
        /// Sets each matching biome's clone to _valLerp 1 toward its blendToSeason texture, the
        /// value at which BlendSeason ends a transition. The clone's _MainTex is left unchanged,
        /// and clonedMaterial must be set for every matching entry.
        /// </summary>
        public void InstantBlendClonedBiom(Biome biom) {
            
            for(int i = 0;i < biomBlendItems.Length;i++) {
                if(biomBlendItems[i].biom == biom) {
                    Texture2D tex = GetTexture(biomBlendItems[i].blendToSeason);                  
                    biomBlendItems[i].clonedMaterial.SetTexture("_BlendTex", tex);
                    biomBlendItems[i].clonedMaterial.SetFloat("_valLerp", 1f);
                }
            }
        }

        public Material GetClonedBiomMaterial(Biome biom) {
            for(int i = 0;i < biomBlendItems.Length;i++) {
                if (biomBlendItems[i].biom == biom) {
                    return biomBlendItems[i].clonedMaterial;
                }
            }
            return null;
        }

        public override string ToString() {
            return material != null ? material.name : string.Empty;
        }

    }

    [Serializable]
    [AdvancedInspector]
    public class SeasonTexture {

        [Inspect()]
        public Season season = Season.Spring;
        [Inspect()]
        public Texture2D texture;

        public override string ToString() {
            return season.ToString();
        }
    }

    [Serializable]
    [AdvancedInspector]
    public class BiomBlendItem {

        [Inspect()]
        public Biome biom;

        [Inspect()]
        public Season blendToSeason = Season.Spring;

        [Inspect()]
        public Material clonedMaterial;

        public override string ToString() {
            return biom.ToString() + " to " + blendToSeason.ToString();
        }
    }
    #endregion

    #region Reliefterrain

    /// <summary>
    /// Brings a newly added item in line with the current state. Mid-transition it takes the
    /// running seasonBlendT, otherwise it is fully blended at 1, and every biome clone is blended
    /// at once.
    /// </summary>
    public void AddBlendItem(BlendItem item) {
        blendItems.Add(item);
        if (lastSeason != season) {
            item.Blend(lastSeason, season, seasonBlendT);
        }
        else {
            item.Blend(lastSeason, season, 1);
        }
        for (int i = 0; i < item.biomBlendItems.Length; i++) {
            item.InstantBlendClonedBiom(item.biomBlendItems[i].biom);
        }

    }

    public void RemoveBlendItem(BlendItem item) {
        blendItems.Remove(item);        
    }

    #endregion

    public float blendSecondsToWinter = 10;
    public float blendSecondsToSpring = 10;
    public float blendSecondsToFall = 10;

    /// <summary>
    /// Blend the seasons with ReliefTerrain
    /// </summary>
    #region ReliefTerrain

    [HideInInspector]
    public float seasonBlendT = 0;

    private Terrain terrain;

    #region BlendSeasons

    #region Public Functions

    [Inspect("IsSeasonBlends")]
    [Expandable]
    public BiomBlendItem[] specialBiomBlends;

    public bool IsBiomInSpecialBlend(Biome biom) {
        for (int i = 0; i < specialBiomBlends.Length; i++) {
            if (specialBiomBlends[i].biom == biom) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Compares instance IDs, so only that exact material object matches, unlike the name match in
    /// AddClonedMaterial.
    /// </summary>
    public BlendItem FindBlendItemByMaterial(Material mat) {
        foreach (BlendItem item in blendItems) {
            if (item.material.GetInstanceID() == mat.GetInstanceID()) {
                return item;
            }
        }
        return null;
    }

    #endregion

    #endregion

    #region Calculated Seasonblend

    [HideInInspector]
    public bool textureChanged = false;

    private void InstantBlendWeather() {
        secondsGone = 100;
    }

    #endregion

    #endregion

    #region Calculation
        
    /// <summary>
    /// Advances startTime by this frame's deltaTime and derives Hour, the counters, season and
    /// dayTime from it. Hour and hourCounter are taken before this frame's step, so they trail
    /// startTime by one frame.
    /// </summary>
    public void CalculateTimes() {
        Hour = startTime * 24;
        hourCounter = (int)Hour;

        // The night range wraps past midnight (min 18, max 5), so it is tested with OR while the
        // day range uses AND. Whole hours are compared, so 17:30 is still day and 5:30 still night.
        if (hourCounter >= dayTimeRange.min && hourCounter <= dayTimeRange.max && !GameWeather.blockTime) {
            startTime += Time.deltaTime / dayLength / 60;
        }        
        if (hourCounter >= nightTimeRange.min || hourCounter <= nightTimeRange.max) {
            if (!GameWeather.blockTime) {
                startTime += Time.deltaTime / nightLength / 60;
            }
        }
        // Example: Hour 9.5 gives 570 % 60 = 30 minutes.
        Minute = Hour * 60 % 60;
        minuteCounter = (int)(Hour * 60) % 60;

        // The rollover is seen on the frame after startTime passes 1, which is why hourCounter can
        // read 24 for one frame. calculate2 is zeroed so the new day's sun starts at 0.
        if (Hour >= 24) {
            startTime = 0;
            Hour = 0;
            dayCounter++;
            calculate2 = 0;
        }

        //Calculation of month
        if (dayCounter >= numberOfDaysInMonth) {
            // With 30 days, dayCounter 30 becomes 30 % 30 = 0, then 1, and the month advances.
            dayCounter %= numberOfDaysInMonth;
            dayCounter++;
            monthCounter += 1;
        }

        //Calculation of year
        if (monthCounter > numberOfMonthsInYear) {
            // With 4 months, monthCounter 5 becomes 5 % 4 = 1. Each new year adds 1 to the Steam
            // years stat.
            monthCounter %= numberOfMonthsInYear;
            yearCounter += 1;
            SteamManager.StatsAndAchievements.AddStat(SteamStat.stat_years_gone, 1,true);
        }

        //Calculation of season
        season = (Season)(monthCounter - 1);

        //Calculation of daytime
        if (((Hour >= nightTimeRange.min) || (Hour <= nightTimeRange.max))) {
            // This test uses the fractional Hour, so from 5:00 to 6:00 dayTime is already Day,
            // although the clock still advances at night speed then.
            dayTime = DayTime.Night;
        }
        else {
            dayTime = DayTime.Day;
        }
    }

    /// <summary>
    /// Calculate the time
    /// </summary>
    private void CalculateTime() {

        // Runs once per Update, in this order: clock, sun angle, day-curve ambient, daylight
        // factor, thunder, then weather.
        CalculateTimes();

        // The X angle is startTime * 360 - 95. It crosses 0 at about 6:20 and 180 at about 18:20;
        // noon gives 85.
        sunTransform.eulerAngles = new Vector3(startTime * 360 - 95, 0, -7);

        #region Ambient Light

        //Ambient
        if (t >= 1) {
            // The ambient follows the time of day only while no weather fade is running (t >= 1).
            // Each window maps its hours onto 0..1; Hour / 2 - 2 is 0 at 4:00 and 1 at 6:00.
            // Outside the windows, and at exact boundary hours such as 6.0, the colours are left
            // as they were.
            if (Hour > 4 && Hour < 6) {
                RenderSettings.ambientLight = Color.Lerp(NightAmbientLight, MorningAmbientLight, Hour / 2 - 2);
                sun.color = Color.Lerp(SunNight, SunMorning, Hour / 2 - 2);

            }
            if (Hour > 6 && Hour < 8) {
                RenderSettings.ambientLight = Color.Lerp(MorningAmbientLight, MiddayAmbientLight, Hour / 2 - 3);
                sun.color = Color.Lerp(SunMorning, SunDay, Hour / 2 - 3);

            }
            if (Hour > 8 && Hour < 16) {
                RenderSettings.ambientLight = Color.Lerp(MiddayAmbientLight, MiddayAmbientLight, Hour / 2 - 4);
                sun.color = Color.Lerp(SunDay, SunDay, Hour / 2 - 4);

            }
            // Hour / 2 - 8 reaches 1 at 18:00. Color.Lerp clamps its factor, so the dusk colours
            // hold from 18:00 to 19:00.
            if (Hour > 16 && Hour < 19) {
                RenderSettings.ambientLight = Color.Lerp(MiddayAmbientLight, DuskAmbientLight, Hour / 2 - 8);
                sun.color = Color.Lerp(SunDay, SunDusk, Hour / 2 - 8);

            }
            // Hour / 2 - 9.5 runs from 0 at 19:00 to 1 at 21:00. The night colours set here stay
            // from 21:00 until 4:00.
            if (Hour > 19 && Hour < 21) {
                RenderSettings.ambientLight = Color.Lerp(DuskAmbientLight, NightAmbientLight, Hour / 2f - 9.5f);
                sun.color = Color.Lerp(SunDusk, SunNight, Hour / 2f - 9.5f);

            }
        }

        #endregion

        // calculate2 rises with startTime to 0.5 at noon and falls back to 0 at midnight; 9:00
        // (0.375) and 15:00 (0.625) both give 0.375. At exactly 0.5 it keeps its previous value.
        if (startTime < 0.5) {
            calculate2 = startTime;
        }
        if (startTime > 0.5) {
            calculate2 = 1f - startTime;
        }

        // Dequeuing before WeatherForecaster lets a new flash start fading in the same frame.
        EvaluateThunders();

        WeatherForecaster();

        // Example: at 9:00 with sunIntensity 1, the light's intensity is 0.375.
        sun.intensity = calculate2 * sunIntensity;

        currentAmbient = RenderSettings.ambientLight;

    }

    /// <summary>
    /// Target day-curve colour used by FadeInWeatherAmbient. Its dusk windows end at 18:00 and
    /// 20:00, where CalculateTime's end at 19:00 and 21:00. Any hour outside the windows, exact
    /// boundaries included, returns the night colour.
    /// </summary>
    private Color GetToAmbientColor() {
        if (Hour > 4 && Hour < 6) {
            return Color.Lerp(NightAmbientLight, MorningAmbientLight, Hour / 2 - 2);
        }
        else if (Hour > 6 && Hour < 8) {
            return Color.Lerp(MorningAmbientLight, MiddayAmbientLight, Hour / 2 - 3);
        }
        else if (Hour > 8 && Hour < 16) {
            return Color.Lerp(MiddayAmbientLight, MiddayAmbientLight, Hour / 2 - 4);
        }
        else if (Hour > 16 && Hour < 18) {
            return Color.Lerp(MiddayAmbientLight, DuskAmbientLight, Hour / 2 - 8);
        }
        else if (Hour > 18 && Hour < 20) {
            return Color.Lerp(DuskAmbientLight, NightAmbientLight, Hour / 2f - 9);
        }
        else {
            return NightAmbientLight;
        }
    }

    #region Timing

    /// <summary>
    /// Seconds since the last thunder sound; DoThunder plays the sound only after more than 5.
    /// </summary>
    private float thunderCooldown;
    private float thunderLength = 0.1f;
    /// <summary>
    /// Progress from 0 to 1 of the current flash. A value of 1 means none is running, which gates
    /// new thunder rolls and the next dequeue.
    /// </summary>
    private float thunderTime = 1;
    /// <summary>
    /// Daylight factor from 0 to 0.5, computed in CalculateTime.
    /// </summary>
    private float calculate2;
    /// <summary>
    /// Progress from 0 to 1 of the weather ambient fade in FadeInWeatherAmbient. While it is below
    /// 1, the day-curve ambient and thunder wait.
    /// </summary>
    public float t = 1f;
    
    #endregion

    #region Weathers

    /// <summary>
    /// Calculate the weather progress
    /// </summary>
    private void WeatherForecaster() {
        // Each weather branch tries thunder, then lightning only if the thunder roll failed. Both
        // wait until no flash is running and the weather fade is done, and every branch then steps
        // particles and sun intensity.
        thunderCooldown += Time.deltaTime;

        // Fades the running flash; thunderTime reaches 1 when it ends.
        if (t >= 1 && thunderTime < 1)
            FadeThunderAmbient();

        if (weather == WeatherType.Clear) {
            FadeInWeatherType();
        }

        //LightRain
        else if (weather == WeatherType.LightRain) {
            if (t >= 1 && thunderTime >= 1 && UnityEngine.Random.value > 1 - lightRainThunderChance / 100) {
                DoThunder();
            }
            else if (t >= 1 && thunderTime >= 1 && UnityEngine.Random.value > 1 - lightRainLightningChance / 100) {
                DoLightning();
            }
            FadeInWeatherType();
        }
        else if (weather == WeatherType.Rain) {
            if (t >= 1 && thunderTime >= 1 && UnityEngine.Random.value > 1 - rainThunderChance / 100) {
                DoThunder();
            }
            else if (t >= 1 && thunderTime >= 1 && UnityEngine.Random.value > 1 - rainLightningChance / 100) {
                DoLightning();
            }
            FadeInWeatherType();
        }
        else if (weather == WeatherType.HeavyRain) {
            if (t >= 1 && thunderTime >= 1 && UnityEngine.Random.value > 1 - heavyRainThunderChance / 100) {
                DoThunder();
            }
            else if (t >= 1 && thunderTime >= 1 && UnityEngine.Random.value > 1 - heavyRainLightningChance / 100) {
                DoLightning();
            }
            FadeInWeatherType();
        }
        else if (weather == WeatherType.StormRain) {
            if (t >= 1 && thunderTime >= 1 && UnityEngine.Random.value > 1 - stormRainThunderChance / 100) {
                DoThunder();
            }
            else if (t >= 1 && thunderTime >= 1 && UnityEngine.Random.value > 1 - stormRainLightningChance / 100) {
                DoLightning();
            }
            FadeInWeatherType();
        }
    }

    [Inspect("IsGeneralsConfig")]
    public void DoThunder() {
        // No thunder, flashes or lightning in winter.
        if (season == Season.Winter)
            return;

        // The bound is drawn again at each loop test. Each draw is at least min, so at least min
        // flashes are queued, and never more than max.
        for (int i = 0; i < UnityEngine.Random.Range(amountThunderFlashes.min, amountThunderFlashes.max + 1); i++) {
            thunderQueue.Enqueue(UnityEngine.Random.Range(thunderFlashLength.min, thunderFlashLength.max));
        }
        // The sound plays at most once per 5 seconds, however many flashes arrive. A spatialBlend
        // of 0 plays it as 2D, without distance attenuation.
        if (thunderCooldown > 5) {
            DarkTonic.MasterAudio.PlaySoundResult audioResult = MasterAudio.PlaySound3DAtTransform("thunder", this.CachedTransform, 1f);
            audioResult.ActingVariation.VarAudio.spatialBlend = 0;
            thunderCooldown = 0;
        }
    }

    [Inspect("IsGeneralsConfig")]
    public void DoLightning() {
        // Queues thunder flashes and creates a lightning bolt at a random point in the camera's
        // view.
        if (season == Season.Winter)
            return;
        DoThunder();
        LightningController.Instance.CreateLightning(CameraUtils.GetRandomRayPointInFOV());
    }

    private Queue<float> thunderQueue = new Queue<float>();

    /// <summary>
    /// Starts the next queued flash only after the previous one has ended, saving the ambient to
    /// restore afterwards.
    /// </summary>
    private void EvaluateThunders() {
        if (thunderTime >= 1 && thunderQueue.Count > 0) {
            thunderLength = thunderQueue.Dequeue();
            thunderTime = 0;
            beforeThunderAmbient = RenderSettings.ambientLight;
        }
    }

    public Color beforeThunderAmbient;

    private void FadeThunderAmbient() {

        // The colour runs from the saved ambient toward white and back: at thunderTime 0.5 it is a
        // half mix, and at 0.75 a quarter white. thunderTime grows by deltaTime / thunderLength,
        // so a 0.2 flash lasts 0.2 seconds, and the saved ambient is restored exactly at the end.
        if (thunderTime > 1)
            thunderTime = 1;

        if (thunderTime <= 0.5f) {
            RenderSettings.ambientLight = (Color.Lerp(beforeThunderAmbient, Color.white, thunderTime));
        } else {
            RenderSettings.ambientLight = (Color.Lerp(Color.white, beforeThunderAmbient, thunderTime));
        }
        if (thunderTime < 1) {
            thunderTime += Time.deltaTime / thunderLength;
            if (thunderTime >= 1) {
                RenderSettings.ambientLight = (beforeThunderAmbient);
            }
        }
    }

    private void FadeInWeatherAmbient() {
        // Blends from lastAmbient toward the weather's target colour by t. t grows by deltaTime /
        // 10, so a full fade takes 10 seconds. Rain and heavy rain use their own colour only
        // between 6:00 and 18:00, while storm always does.
        Color toAmbient = Color.white;

        if (weather == WeatherType.Clear) {
            toAmbient = GetToAmbientColor();
        }
        else if (weather == WeatherType.LightRain) {
            toAmbient = GetToAmbientColor();
        }
        else if (weather == WeatherType.Rain) {
            toAmbient = (Hour > 6 && Hour < 18) ? RainAmbient : GetToAmbientColor();
        }
        else if (weather == WeatherType.HeavyRain) {
            toAmbient = (Hour > 6 && Hour < 18) ? HeavyRainAmbient : GetToAmbientColor();
        }
        else if (weather == WeatherType.StormRain) {
            toAmbient = StormRainAmbient;
        }

        RenderSettings.ambientLight = Color.Lerp(lastAmbient, toAmbient, t);
        if (t < 1) {
            t += Time.deltaTime * 1f / 10;
        }
    }


    

    [Inspect("IsWeatherTypesConfig")]
    public Color RainAmbient;
    [Inspect("IsWeatherTypesConfig")]
    public Color HeavyRainAmbient;
    [Inspect("IsWeatherTypesConfig")]
    public Color StormRainAmbient;

    /// <summary>
    /// Current particle caps, moved by 2 per FadeInWeatherType call toward the weather's target.
    /// </summary>
    int currentRainIntensity = 0;
    int currentSnowIntensity = 0;

    private void FadeInWeatherType() {
        // Steps are made per call rather than scaled by deltaTime, so their speed follows the
        // frame rate; rain from 0 to 1500 takes 750 calls.
        int type = 0;
        float w = 1;
        if (weather == WeatherType.Clear) {
            // Clear raises sunIntensity by 0.0015 per call, up to maxSunIntensity.
            sunIntensity += 0.0015f;
            if (sunIntensity >= maxSunIntensity) {
                sunIntensity = maxSunIntensity;
            }
            type = 0;
            w = 1f;
        }
        else if (weather == WeatherType.LightRain) {
            sunIntensity += 0.0015f;
            // At or above the level, the net step is -0.0015; below it, sunIntensity is set to the
            // level at once.
            if (sunIntensity >= maxLightRainSunIntensity)
                sunIntensity -= 0.003f;
            else if (sunIntensity <= maxLightRainSunIntensity) {
                sunIntensity = maxLightRainSunIntensity;
            }
            type = lightRainIntensity;
            w = lightSnowFallSpeed;
        }
        else if (weather == WeatherType.Rain) {
            // Heavier weather lowers sunIntensity by 0.0015 per call down to its level, and jumps
            // straight up to it from below.
            sunIntensity -= 0.0015f;
            if (sunIntensity <= maxRainSunIntensity) {
                sunIntensity = maxRainSunIntensity;
            }
            type = rainIntensity;
            w = snowFallSpeed;
        }
        else if (weather == WeatherType.HeavyRain) {
            sunIntensity -= 0.0015f;
            if (sunIntensity <= maxHeavyRainSunIntensity) {
                sunIntensity = maxHeavyRainSunIntensity;
            }
            type = heavyRainIntensity;
            w = heavySnowFallSpeed;

        }
        else if (weather == WeatherType.StormRain) {
            sunIntensity -= 0.0015f;
            if (sunIntensity <= maxStormRainSunIntensity) {
                sunIntensity = maxStormRainSunIntensity;
            }
            type = stormRainIntensity;
            w = stormSnowFallSpeed;
        }
        if (sunIntensity < 0) {
            sunIntensity = 0;
        }

        //adapt rain intensity
        if (season == Season.Winter) {
            // In winter, rain drains to 0 whatever the weather; outside winter, snow drains to 0.
            // One weather value therefore drives rain or snow depending on the season.
            currentRainIntensity -= 2;
        }
        else if (currentRainIntensity > type) {
            currentRainIntensity -= 2;
        }
        else if (currentRainIntensity < type) {
            currentRainIntensity += 2;
        }
        if (currentRainIntensity <= 0) {
            currentRainIntensity = 0;
        }
        //adapt snow intensity
        if (season != Season.Winter) {
            currentSnowIntensity -= 2;
        }
        else if (currentSnowIntensity > type) {
            currentSnowIntensity -= 2;
        }
        else if (currentSnowIntensity < type) {
            currentSnowIntensity += 2;
        }
        if (currentSnowIntensity <= 0) {
            currentSnowIntensity = 0;
        }
        //adapt falling speed
        if (currentSnowFallSpeed > w) {
            currentSnowFallSpeed -= 0.01f;
        }
        else if (currentSnowFallSpeed < w) {
            currentSnowFallSpeed += 0.01f;
        }
        if (currentSnowFallSpeed <= 1) {
            currentSnowFallSpeed = 1;
        }
        //update particle effects
        ParticleSystem.MainModule p = flurries.main;
        p.maxParticles = currentSnowIntensity;
        p.startSpeed = currentSnowFallSpeed;

        ParticleSystem.MainModule p2 = flurriesFast.main;
        p2.maxParticles = currentSnowIntensity;
        p2.startSpeed = currentSnowFallSpeed;

        //update rain

        ParticleSystem.MainModule p3 = rain.main;
        p3.maxParticles = currentRainIntensity;

        ParticleSystem.MainModule p4 = dropletImpacts.main;
        p4.maxParticles = currentRainIntensity;
    }
    
    /// <summary>
    /// Blend the season
    /// </summary>
    public void BlendSeasonInstant() {
        // Jumps straight to the end state of a transition. On day 1 before 7:00, season itself is
        // set back to lastSeason. The next CalculateTimes sets it again, and BlendSeason then runs
        // the normal transition from 7:00.
        if(this.dayCounter == 1 && this.hourCounter < 7) {
            season = this.lastSeason;
        }
        for (int i = 0; i < blendItems.Count; i++) {
            blendItems[i].BlendTexture(lastSeason, season);
            blendItems[i].BlendValue(1);
        }

        float TERRAIN_SNOW = 0;
        // Winter gives full snow on every terrain layer except index 7; any other season gives
        // none.
        if(season == Season.Winter) {
            TERRAIN_SNOW = 1;
        }

        for (int i = 0; i < TerrainWeather.globalSettingsHolder.numLayers; i++) {
            if (i == 7)
                continue;
            TerrainWeather.globalSettingsHolder._snow_strength_per_layer[i] = TERRAIN_SNOW;
        }
        // Refresh pushes the per-layer snow values to the terrain material. The template is then
        // cleared and set back to the same material, as BlendSeason also does.
        TerrainWeather.globalSettingsHolder.Refresh(terrain.materialTemplate, TerrainWeather);

        Material mat = terrain.materialTemplate;
        terrain.materialTemplate = null;
        terrain.materialTemplate = mat;

    }

    private void BlendSeason() {
        // Runs a transition while season differs from lastSeason, starting only from 7:00, so a
        // new month's first morning still shows the old season. hourCounter reads 24 only on the
        // frame before the midnight rollover.
        if (season != lastSeason && hourCounter != 24 && hourCounter >= 7) {

            // Called on every frame of the transition, not once.
            SeasonFade.Fade(season);

            // Textures are set once per transition; textureChanged is cleared when the transition
            // ends.
            if (!textureChanged) {
                for (int i = 0; i < blendItems.Count; i++) {
                    // Entering winter with clear weather starts 300 units of light rain, shown as
                    // snow. This sits inside the item loop, so it needs at least one blend item.
                    if (season == Season.Winter && weather == WeatherType.Clear) {
                        StartWeather(WeatherType.LightRain, 300);
                    }
                    blendItems[i].BlendTexture(lastSeason, season);
                }
                textureChanged = true;
            }
            // Clamping first lets the final frame apply exactly 1 before the transition completes.
            if (seasonBlendT > 1)
                seasonBlendT = 1;

            for (int i = 0; i < blendItems.Count; i++) {
                blendItems[i].BlendValue(seasonBlendT);
            }
            // Snow strength ramps from 0 to 1 into winter and from 1 to 0 out of it; transitions
            // that do not involve winter leave the terrain unchanged.
            float TERRAIN_SNOW = 0;
            if (season == Season.Winter) {
                TERRAIN_SNOW = seasonBlendT;
            }
            else {                
                TERRAIN_SNOW = 1-seasonBlendT;
            }
            if (season == Season.Winter || lastSeason == Season.Winter) {
                for (int i = 0; i < TerrainWeather.globalSettingsHolder.numLayers; i++) {
                    if (i == 7)
                        continue;
                    TerrainWeather.globalSettingsHolder._snow_strength_per_layer[i] = TERRAIN_SNOW;
                }
                TerrainWeather.globalSettingsHolder.Refresh(terrain.materialTemplate, TerrainWeather);

                Material mat = terrain.materialTemplate;
                terrain.materialTemplate = null;
                terrain.materialTemplate = mat;
            }
            // On completion lastSeason catches up, so the outer condition stays false until the
            // next season change.
            if (seasonBlendT >= 1) {
                seasonBlendT = 0;
                lastSeason = season;
                textureChanged = false;
            }
            else {
                // With seasonBlendTime 20, the blend takes 20 seconds of frames.
                seasonBlendT += Time.deltaTime /seasonBlendTime;
            }

        }

    }
        
    #endregion

    #endregion

    private void OnApplicationQuit() {
        // Leaves every registered material showing its Spring texture with no blend when the
        // application quits.
        GameWeather.StartSeason(Season.Spring);
    }

    #endregion


    #endregion

    #region Editor

    #region Generals

    /// <summary>
    /// Toolbar buttons: each selects one inspector group and clears the other three flags. The
    /// Inspect attributes above name the predicates below, so only the selected group's fields are
    /// shown.
    /// </summary>
    [Inspect]
    [Style("ToolbarButton", false)]
    [Toolbar("Toolbar")]
    private void Generals() {
        showGenerals = true;
        showWeatherTypes = false;
        showSeasonBlends = false;
        showChances = false;
    }

    private bool showGenerals = true;
    private bool IsGeneralsConfig() {
        return showGenerals;
    }

    #endregion

    #region Weathertypes

    [Inspect]
    [Style("ToolbarButton", false)]
    [Toolbar("Toolbar")]
    private void WeatherTypes() {
        showGenerals = false;
        showWeatherTypes = true;
        showSeasonBlends = false;
        showChances = false;
    }

    private bool showWeatherTypes;
    private bool IsWeatherTypesConfig() {
        return showWeatherTypes;
    }

    #endregion

    #region SeasonBlends

    [Inspect]
    [Style("ToolbarButton", false)]
    [Toolbar("Toolbar")]
    private void SeasonBlends() {
        showSeasonBlends = true;
        showGenerals = false;
        showWeatherTypes = false;
        showChances = false;
    }

    private bool showSeasonBlends;
    private bool IsSeasonBlends() {
        return showSeasonBlends;
    }

    #endregion

    #region Chances

    [Inspect]
    [Style("ToolbarButton", false)]
    [Toolbar("Toolbar")]
    private void Chances() {
        showChances = true;
        showGenerals = false;
        showWeatherTypes = false;
        showSeasonBlends = false;
    }

    private bool showChances;
    private bool IsChancesConfig() {
        return showChances;
    }

    #endregion



    #endregion


}
