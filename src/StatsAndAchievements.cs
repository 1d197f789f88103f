/*
 * Mirrors Steam stats and achievements in local arrays and syncs them from FixedUpdate. Awake
 * builds one entry per SteamStat and SteamAchievement enum value; once SteamManager reports Steam
 * ready, Init registers three callbacks, FixedUpdate requests current values, and
 * OnUserStatsReceived fills the arrays and marks them valid. Game code changes entries through
 * AddStat, SetStat and UnlockAchievement; a pending-store flag makes FixedUpdate send every stat
 * and store, retrying while the store call returns false. The callbacks only fire while
 * SteamManager's Update pumps Steam callbacks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Steamworks;

[RequireComponent(typeof(SteamManager))]
public class StatsAndAchievements : MonoBehaviour
{
    [Serializable]
    public class Stat_t
    {
        /// <summary>
        /// The enum member's name is sent to Steam as the stat's API name, so it must match the
        /// name Steam knows.
        /// </summary>
        public SteamStat m_eStatID;

        /// <summary>
        /// Local value; replaced by Steam's value when stats are received.
        /// </summary>
        public int m_value;

        public Stat_t(SteamStat stat)
        {
            m_eStatID = stat;
            m_value = 0;
        }
    }

    [Serializable]
    public class Achievement_t
    {
        /// <summary>
        /// Its name is used as the achievement's API name in every Steam call here.
        /// </summary>
        public SteamAchievement m_eAchievementID;

        /// <summary>
        /// Filled from Steam's "name" display attribute on receipt; empty until then.
        /// </summary>
        public string m_rgchName;

        public string m_rgchDescription;

        /// <summary>
        /// Read from Steam on receipt and set true locally by UnlockAchievement.
        /// </summary>
        public bool m_bAchieved;

        public int m_iIconImage;

        public Achievement_t(SteamAchievement achievement, string name, string desc, bool achieved, int icon)
        {
            m_eAchievementID = achievement;
            m_rgchName = name;
            m_rgchDescription = desc;
            m_bAchieved = achieved;
            m_iIconImage = icon;
        }
    }

    /// <summary>
    /// Assigned in Init, not Awake, so Awake's duplicate check only sees an instance that has
    /// already run Init from FixedUpdate.
    /// </summary>
    private static StatsAndAchievements m_instance;

    public StatsAndAchievements.Stat_t[] m_Stats;

    public StatsAndAchievements.Achievement_t[] m_Achievements;

    /// <summary>
    /// Inspector toggle; when true, the next FixedUpdate resets Steam's stats and achievements and
    /// clears the toggle.
    /// </summary>
    public bool resetStatsAndAchievements;

    /// <summary>
    /// App id read in Init; callbacks whose game id differs are ignored.
    /// </summary>
    private CGameID m_GameID;

    /// <summary>
    /// Takes RequestCurrentStats' result, so a false return leads to another request next fixed
    /// step.
    /// </summary>
    private bool m_bRequestedStats;

    /// <summary>
    /// Set only by a successful stats-received callback; until then FixedUpdate neither evaluates
    /// nor stores.
    /// </summary>
    private bool m_bStatsValid;

    /// <summary>
    /// Pending store; cleared only when SteamUserStats.StoreStats returns true.
    /// </summary>
    private bool m_bStoreStats;

    private bool initialized;

    /// <summary>
    /// Kept in fields so the callback registrations stay referenced for the component's lifetime.
    /// </summary>
    protected Callback<UserStatsReceived_t> m_UserStatsReceived;

    protected Callback<UserStatsStored_t> m_UserStatsStored;

    protected Callback<UserAchievementStored_t> m_UserAchievementStored;

    /// <summary>
    /// Builds the arrays from the enums, including any member with value 0, which lookups below
    /// refuse as none; an enum with members 0 to 4 gives five entries.
    /// </summary>
    private void Awake()
    {
        if ((UnityEngine.Object)StatsAndAchievements.m_instance != (UnityEngine.Object)null)
        {
            UnityEngine.Object.Destroy((UnityEngine.Object)base.gameObject);
            return;
        }

        List<StatsAndAchievements.Achievement_t> achievements = new List<StatsAndAchievements.Achievement_t>();

        foreach (Enum item in Enum.GetValues(typeof(SteamAchievement)))
        {
            SteamAchievement achievement = (SteamAchievement)item;
            achievements.Add(new StatsAndAchievements.Achievement_t(achievement, string.Empty, string.Empty, false, 0));
        }

        this.m_Achievements = achievements.ToArray();
        
        List<StatsAndAchievements.Stat_t> stats = new List<StatsAndAchievements.Stat_t>();

        foreach (Enum item in Enum.GetValues(typeof(SteamStat)))
        {
            SteamStat stat = (SteamStat)item;
            stats.Add(new StatsAndAchievements.Stat_t(stat));
        }

        this.m_Stats = stats.ToArray();
    }

    /// <summary>
    /// Claims the static instance, then returns if Steam is not ready; otherwise stores the app id,
    /// registers the received, stored and achievement-stored callbacks and sets initialized so
    /// FixedUpdate calls it only once.
    /// </summary>
    private void Init()
    {
        if ((UnityEngine.Object)StatsAndAchievements.m_instance == (UnityEngine.Object)null)
        {
            StatsAndAchievements.m_instance = this;
        }
        if (!SteamManager.Initialized)
        {
            return;
        }
        this.m_GameID = new CGameID(SteamUtils.GetAppID());
        this.m_UserStatsReceived = Callback<UserStatsReceived_t>.Create(new Callback<UserStatsReceived_t>.DispatchDelegate(this.OnUserStatsReceived));
        this.m_UserStatsStored = Callback<UserStatsStored_t>.Create(new Callback<UserStatsStored_t>.DispatchDelegate(this.OnUserStatsStored));
        this.m_UserAchievementStored = Callback<UserAchievementStored_t>.Create(new Callback<UserAchievementStored_t>.DispatchDelegate(this.OnAchievementStored));

        initialized = true;
    }

    /// <summary>
    /// Order per fixed step: wait for Steam, lazy Init, optional reset, stats request until
    /// accepted, then evaluation and store once values are valid.
    /// </summary>
    private void FixedUpdate()
    {
        if (!SteamManager.Initialized)
            return;

        if (!initialized)
            Init();

        if (this.resetStatsAndAchievements)
        {
            this.ResetStatsAndAchievements();
            this.resetStatsAndAchievements = false;
        }

        if (!this.m_bRequestedStats)
        {
            if (!SteamManager.Initialized)
            {
                this.m_bRequestedStats = true;
                return;
            }
            bool flag = SteamUserStats.RequestCurrentStats();
            this.m_bRequestedStats = flag;
        }

        // Until Steam's values arrive nothing is pushed, so earlier local changes stay local.
        if (!this.m_bStatsValid)
        {
            return;
        }

        StatsAndAchievements.Achievement_t[] achievements2 = this.m_Achievements;

        for (int i = 0; i < achievements2.Length; i++)
        {
            StatsAndAchievements.Achievement_t achievement = achievements2[i];
            this.EvaluateAchievement(achievement);
        }

        this.StoreStatsIfNecessary();
    }

    private void EvaluateAchievement(StatsAndAchievements.Achievement_t achievement)
    {
        if (achievement.m_bAchieved)
        {
            return;
        }
    }

    /// <summary>
    /// Linear search returning the live entry, so editing its m_value changes the mirror; null when
    /// Steam is not ready or no entry has that id.
    /// </summary>
    public StatsAndAchievements.Stat_t GetStat(SteamStat s)
    {
        if (!SteamManager.Initialized)
        {
            return null;
        }
        StatsAndAchievements.Stat_t[] stats = this.m_Stats;

        foreach (StatsAndAchievements.Stat_t stat in stats)
        {
            if (stat.m_eStatID == s)
            {
                return stat;
            }
        }

        return null;
    }

    /// <summary>
    /// Adds to the local value, e.g. 10 plus 5 gives 15. With forceUpdate that stat is sent and
    /// stored at once; otherwise it waits until the pending-store flag is set and FixedUpdate sends
    /// all stats. Values changed before stats arrive are replaced when OnUserStatsReceived reads
    /// Steam's values.
    /// </summary>
    public void AddStat(SteamStat s, int value, bool forceUpdate = false)
    {
        if (!SteamManager.Initialized)
        {
            return;
        }
        StatsAndAchievements.Stat_t[] stats = this.m_Stats;

        foreach (StatsAndAchievements.Stat_t stat in stats)
        {
            if (stat.m_eStatID == s)
            {
                stat.m_value += value;

                if (forceUpdate == true) {
                    SteamUserStats.SetStat(stat.m_eStatID.ToString(), stat.m_value);
                    SteamUserStats.StoreStats();
                }
                break;
            }
        }
    }

    /// <summary>
    /// Same flow as AddStat, but the local value is replaced instead of increased.
    /// </summary>
    public void SetStat(SteamStat s, int value, bool forceUpdate = false) {
        if (!SteamManager.Initialized)
        {
            return;
        }
        foreach (StatsAndAchievements.Stat_t stat in this.m_Stats)
        {
            if (stat.m_eStatID == s)
            {
                stat.m_value = value;

                if (forceUpdate == true) {
                    SteamUserStats.SetStat(stat.m_eStatID.ToString(), stat.m_value);
                    SteamUserStats.StoreStats();
                }
                break;
            }
        }
    }

    /// <summary>
    /// Only marks a store as pending; the send happens in a later FixedUpdate once stats are valid.
    /// </summary>
    public void StoreStats() {
        if (!SteamManager.Initialized)
        {
            return;
        }
        this.m_bStoreStats = true;
    }

    /// <summary>
    /// Marks each entry with this id achieved, tells Steam using the enum name and queues a store;
    /// id value 0 is refused with a log.
    /// </summary>
    public void UnlockAchievement(SteamAchievement achievement)
    {
        if (!SteamManager.Initialized)
            return;

        if ((int)achievement == 0)
        {
            UnityEngine.Debug.Log("Unable to unlock Achievement NONE");
            return;
        }
        foreach (StatsAndAchievements.Achievement_t achievement2 in this.m_Achievements)
        {
            if (achievement2.m_eAchievementID == achievement)
            {
                achievement2.m_bAchieved = true;
                achievement2.m_iIconImage = 0;
                SteamUserStats.SetAchievement(achievement2.m_eAchievementID.ToString());
                this.m_bStoreStats = true;
            }
        }
    }

    /// <summary>
    /// Returns the live entry or null when Steam is not ready, the id is 0 or no entry matches.
    /// </summary>
    public StatsAndAchievements.Achievement_t GetAchievement(SteamAchievement achievement)
    {
        if (!SteamManager.Initialized)
        {
            return null;
        }
        if ((int)achievement == 0)
        {
            UnityEngine.Debug.Log("Unable to GET Achievement NONE");
            return null;
        }
        StatsAndAchievements.Achievement_t[] achievements = this.m_Achievements;

        foreach (StatsAndAchievements.Achievement_t achiev in achievements)
        {
            if (achiev.m_eAchievementID == achievement)
            {
                return achiev;
            }
        }

        return null;
    }

    /// <summary>
    /// Sends every local stat, not just changed ones, then stores; a false return keeps the flag
    /// set so the next fixed step tries again.
    /// </summary>
    private void StoreStatsIfNecessary()
    {
        if (this.m_bStoreStats)
        {
            StatsAndAchievements.Stat_t[] stats = this.m_Stats;

            foreach (StatsAndAchievements.Stat_t stat in stats)
            {
                SteamUserStats.SetStat(stat.m_eStatID.ToString(), stat.m_value);
            }
            bool flag = SteamUserStats.StoreStats();
            this.m_bStoreStats = !flag;
        }
    }

    /// <summary>
    /// Ignored for other game ids. On OK marks data valid and overwrites the local arrays from
    /// Steam: achievements with id value 0 are skipped, every stat is read.
    /// </summary>
    private void OnUserStatsReceived(UserStatsReceived_t pCallback)
    {
        if (!SteamManager.Initialized)
        {
            return;
        }
        if ((ulong)this.m_GameID == pCallback.m_nGameID)
        {
            if (pCallback.m_eResult == EResult.k_EResultOK)
            {
                UnityEngine.Debug.Log("Received stats and achievements from Steam\n");
                this.m_bStatsValid = true;
                StatsAndAchievements.Achievement_t[] achievements = this.m_Achievements;
                foreach (StatsAndAchievements.Achievement_t achievement in achievements)
                {
                    if ((int)achievement.m_eAchievementID != 0)
                    {
                        SteamUserStats.GetAchievement(achievement.m_eAchievementID.ToString(), out achievement.m_bAchieved);
                        achievement.m_rgchName = SteamUserStats.GetAchievementDisplayAttribute(achievement.m_eAchievementID.ToString(), "name");
                        achievement.m_rgchDescription = SteamUserStats.GetAchievementDisplayAttribute(achievement.m_eAchievementID.ToString(), "desc");
                    }
                }
                StatsAndAchievements.Stat_t[] stats = this.m_Stats;
                foreach (StatsAndAchievements.Stat_t stat in stats)
                {
                    SteamUserStats.GetStat(stat.m_eStatID.ToString(), out stat.m_value);
                }
            }
            else
            {
                UnityEngine.Debug.Log("RequestStats - failed, " + pCallback.m_eResult);
            }
        }
    }

    /// <summary>
    /// On InvalidParam Steam rejected some values; a synthesized OK received callback for this game
    /// reloads the arrays from Steam's current values. Other failures are only logged.
    /// </summary>
    private void OnUserStatsStored(UserStatsStored_t pCallback)
    {
        if ((ulong)this.m_GameID == pCallback.m_nGameID)
        {
            if (pCallback.m_eResult == EResult.k_EResultOK)
            {
                return;
            }
            if (pCallback.m_eResult == EResult.k_EResultInvalidParam)
            {
                UnityEngine.Debug.Log("StoreStats - some failed to validate");
                UserStatsReceived_t pParam = default(UserStatsReceived_t);
                pParam.m_eResult = EResult.k_EResultOK;
                pParam.m_nGameID = (ulong)this.m_GameID;
                this.OnUserStatsReceived(pParam);
            }
            else
            {
                UnityEngine.Debug.Log("StoreStats - failed, " + pCallback.m_eResult);
            }
        }
    }

    /// <summary>
    /// Passing true also clears achievements; fresh values are then requested and a store issued.
    /// </summary>
    public void ResetStatsAndAchievements()
    {
        SteamUserStats.ResetAllStats(true);
        SteamUserStats.RequestCurrentStats();
        SteamUserStats.StoreStats();
    }

    /// <summary>
    /// A max progress of 0 marks a full unlock; any other value is a progress report logged as
    /// current and max.
    /// </summary>
    private void OnAchievementStored(UserAchievementStored_t pCallback)
    {
        if ((ulong)this.m_GameID == pCallback.m_nGameID)
        {
            if (pCallback.m_nMaxProgress == 0u)
            {
                UnityEngine.Debug.Log("Achievement '" + pCallback.m_rgchAchievementName + "' unlocked!");
                return;
            }
            UnityEngine.Debug.Log(string.Concat(new object[]
            {
                "Achievement '",
                pCallback.m_rgchAchievementName,
                "' progress callback, (",
                pCallback.m_nCurProgress,
                ",",
                pCallback.m_nMaxProgress,
                ")"
            }));
        }
    }
}
