/*
 * Tracks Steam stats and achievements for the game. One instance becomes the singleton. Its
 * callbacks load stats and achievement state from Steam, and until they arrive FixedUpdate only
 * requests them. Once stats are valid, each physics step checks achievement rules and gathers
 * walked distance and collectible counts from the persistence flags. It writes the stats back
 * whenever they changed. The static methods let gameplay code award achievements or count events
 * through the singleton.
 */
using UnityEngine;

using Steamworks;

[RequireComponent(typeof(SteamManager))]
public class SteamStatsAndAchievements : MonoBehaviour
{
    /// <summary>
    /// ToString of each member is used as the Steam achievement API name, so the member names must
    /// match the names set up on Steam.
    /// </summary>
    public enum AchievementName
    {
        FrankyHater,
        IWouldWalk500Miles,
        IWouldWalk500More,

        ThudsFound, 
        BubblesFound,
        GrapplesFound,
        TorchesFound,
        KnockbacksFound,
        GumsFound,

        AllFlowersFound,
        AllGoldFound,
        AllSilverFound,
        AllTinFound,

        BlindMiceEnding_1,
        BlindMiceEnding_2,
        BlindMiceEnding_3,
        BlindMiceEnding_4,

        AdrienFoisEnding_1,
        AdrienFoisEnding_2,
        AdrienFoisEnding_3,
        AdrienFoisEnding_4,

        BundtsEnding_1,
        BundtsEnding_2,
        BundtsEnding_3,

        JonesEnding_1, 
        JonesEnding_2, 
        JonesEnding_3, 
        JonesEnding_4, 

        HandWashing, 
        FrankyNeverJailed, 
        ExecutiveWashroom, 
    }

    private class Achievement
    {
        public AchievementName achievement;
        /// <summary>
        /// Filled from Steam's display attributes when stats arrive.
        /// </summary>
        public string steamSuppliedName;
        public string steamSuppliedDesc;
        public bool isAchieved;
        public int iconImage;

        public Achievement(AchievementName cheevo, string name = "", string desc = "", bool achieved = false, int icon = 0)
        {
            achievement = cheevo;
            steamSuppliedName = name;
            steamSuppliedDesc = desc;
            isAchieved = achieved;
            iconImage = icon;
        }
    }

    /// <summary>
    /// 0.002 miles per world unit, so 500 miles takes 250,000 units of movement.
    /// </summary>
    const float unitsToMilesFactor = 2.0f / 1000.0f;

    /// <summary>
    /// Set by the first instance to wake. Later instances keep isInitialized false and skip
    /// callbacks and updates.
    /// </summary>
    static SteamStatsAndAchievements singleton;

    private bool isInitialized = false;
    private bool hasRequestedStats = false;
    private bool hasValidStats = false;
    private bool shouldStoreStats = false;

    private PlayerSoul playerSoul;
    private Vector3 lastPlayerPos = Vector3.zero;
    private float milesWalked = 0.0f;
    private int timesShotFranky = 0;
    private int flowersFound = 0;
    private int goldVootFound = 0;
    private int silverVootFound = 0;
    private int tinVootFound = 0;

    private bool hasRegisteredCommands = false;

    // Kept referenced: a collected callback object unregisters itself.
    private Callback<UserStatsReceived_t> userStatsReceived;
    private Callback<UserStatsStored_t> userStatsStored;
    private Callback<UserAchievementStored_t> userAchievementStored;

    /// <summary>
    /// Holds one entry for each of the 31 enum members. The false values are overwritten by
    /// OnUserStatsReceived.
    /// </summary>
    private Achievement[] trackedAchievements = 
        new Achievement[]
        {
            new Achievement(AchievementName.FrankyHater, achieved: false), 
            new Achievement(AchievementName.IWouldWalk500Miles, achieved: false), 
            new Achievement(AchievementName.IWouldWalk500More, achieved: false), 

            new Achievement(AchievementName.ThudsFound, achieved: false), 
            new Achievement(AchievementName.BubblesFound, achieved: false), 
            new Achievement(AchievementName.GrapplesFound, achieved: false), 
            new Achievement(AchievementName.TorchesFound, achieved: false), 
            new Achievement(AchievementName.KnockbacksFound, achieved: false), 
            new Achievement(AchievementName.GumsFound, achieved: false), 

            new Achievement(AchievementName.AllFlowersFound, achieved: false), 
            new Achievement(AchievementName.AllGoldFound, achieved: false), 
            new Achievement(AchievementName.AllSilverFound, achieved: false), 
            new Achievement(AchievementName.AllTinFound, achieved: false), 

            new Achievement(AchievementName.BlindMiceEnding_1, achieved: false), 
            new Achievement(AchievementName.BlindMiceEnding_2, achieved: false), 
            new Achievement(AchievementName.BlindMiceEnding_3, achieved: false), 
            new Achievement(AchievementName.BlindMiceEnding_4, achieved: false), 

            new Achievement(AchievementName.AdrienFoisEnding_1, achieved: false), 
            new Achievement(AchievementName.AdrienFoisEnding_2, achieved: false), 
            new Achievement(AchievementName.AdrienFoisEnding_3, achieved: false), 
            new Achievement(AchievementName.AdrienFoisEnding_4, achieved: false), 

            new Achievement(AchievementName.BundtsEnding_1, achieved: false), 
            new Achievement(AchievementName.BundtsEnding_2, achieved: false), 
            new Achievement(AchievementName.BundtsEnding_3, achieved: false), 

            new Achievement(AchievementName.JonesEnding_1, achieved: false), 
            new Achievement(AchievementName.JonesEnding_2, achieved: false), 
            new Achievement(AchievementName.JonesEnding_3, achieved: false), 
            new Achievement(AchievementName.JonesEnding_4, achieved: false), 

            new Achievement(AchievementName.HandWashing, achieved: false),
            new Achievement(AchievementName.FrankyNeverJailed, achieved: false),
            new Achievement(AchievementName.ExecutiveWashroom, achieved: false),
        };

    private void Awake()
    {
        if (singleton == null)
        {
            singleton = this;
            isInitialized = true;
        }
    }

    private void OnEnable()
    {
        if (!isInitialized) return;

        // Runs on each enable and replaces the callbacks from any earlier enable.
        userStatsReceived = new Callback<UserStatsReceived_t>(OnUserStatsReceived);
        userStatsStored = new Callback<UserStatsStored_t>(OnUserStatsStored);
        userAchievementStored = new Callback<UserAchievementStored_t>(OnAchievementStored);
    }

    private void OnLevelWasLoaded()
    {
        // Makes Update register the console command again after a level load.
        hasRegisteredCommands = false;
    }

    private void Update()
    {
        // Registers the reset command once, then returns early until the flag is cleared.
        if (hasRegisteredCommands) return;
        DebugConsole.RegisterCommand("resetachievements", DBC_ResetAchievements);
        hasRegisteredCommands = true;
    }

    private void FixedUpdate()
    {
        if (!isInitialized || !SteamManager.IsInitialized) return;

        if (!hasRequestedStats && SteamManager.IsInitialized)
        {
            // Stays false if the request fails, so the request is retried every physics step.
            hasRequestedStats = SteamUserStats.RequestCurrentStats();
        }
        // hasValidStats is set only in OnUserStatsReceived. Until then nothing is evaluated or
        // stored.
        if (!hasValidStats) return;

        EvaluateAchievements();
        EvaluateStats();

        if (shouldStoreStats) StoreStats();
    }

    private void EvaluateAchievements()
    {
        foreach (Achievement cheevo in trackedAchievements)
        {
            // Unlocked achievements are never checked again.
            if (cheevo.isAchieved) continue;

            bool shouldAchieve = false;

            switch (cheevo.achievement)
            {
                case AchievementName.FrankyHater:
                {
                    // Only FrankyHater has a rule here, unlocking on the 51st recorded shot. Every
                    // other achievement unlocks only through AwardAchievement.
                    if (timesShotFranky > 50) shouldAchieve = true;
                    break;
                }
                    
            }

            if (shouldAchieve) UnlockAchievement(cheevo);
        }
    }

    private void UnlockAchievement(Achievement cheevoToUnlock)
    {
        cheevoToUnlock.iconImage = 0;

        // With the HasCheated global flag set, Steam is not told, but the achievement is still
        // marked achieved locally.
        bool hasCheated = (PersistenceManager.GetGlobalFlag("HasCheated") != 0);
        if (!hasCheated)
        {
            SteamUserStats.SetAchievement(cheevoToUnlock.achievement.ToString());
        }
        else
        {
            DebugConsole.Log("You would have just unlocked the '" + cheevoToUnlock.steamSuppliedName + 
                             "' achievement, but as your save has a cheat flag enabled, it won't propegate to your Steam profile.");
        }

        cheevoToUnlock.isAchieved = true;
        // The next StoreStats call sends the change.
        shouldStoreStats = true;
    }

    private void EvaluateStats()
    {
        // Fetches the player lazily and seeds lastPlayerPos, so the first sample measures from the
        // player and not from the origin.
        if (playerSoul == null)
        {
            playerSoul = PersistenceManager.PlayerSoul;
            if (playerSoul != null) lastPlayerPos = playerSoul.gameObject.transform.position;
        }

        if (playerSoul != null)
        {
            // Any change of position counts as walking. For example, 5 units adds 0.01 miles.
            milesWalked += ((playerSoul.transform.position - lastPlayerPos).magnitude * unitsToMilesFactor);
            lastPlayerPos = playerSoul.transform.position;
            // Set every step while a player exists, so stats are sent each physics step.
            shouldStoreStats = true;
        }

        int curFlowersFound = PersistenceManager.GetGlobalFlag("NumFlowersFound");
        // Counts only ever rise. A lower flag value leaves the cached count as it is.
        if (curFlowersFound > flowersFound)
        {
            flowersFound = curFlowersFound;
            shouldStoreStats = true;
        }

        int curGoldVootFound = PersistenceManager.GetGlobalFlag("NumGoldVootFound");
        if (curGoldVootFound > goldVootFound)
        {
            goldVootFound = curGoldVootFound;
            shouldStoreStats = true;
        }

        int curSilverVootFound = PersistenceManager.GetGlobalFlag("NumSilverVootFound");
        if (curSilverVootFound > silverVootFound)
        {
            silverVootFound = curSilverVootFound;
            shouldStoreStats = true;
        }

        int curTinVootFound = PersistenceManager.GetGlobalFlag("NumTinVootFound");
        if (curTinVootFound > tinVootFound)
        {
            tinVootFound = curTinVootFound;
            shouldStoreStats = true;
        }
    }

    private void StoreStats()
    {
        if (shouldStoreStats)
        {
            SteamUserStats.SetStat("TimesShotFranky", timesShotFranky);
            SteamUserStats.SetStat("MilesWalked", milesWalked);
            SteamUserStats.SetStat("FlowersFound", flowersFound);
            SteamUserStats.SetStat("GoldVootFound", goldVootFound);
            SteamUserStats.SetStat("SilverVootFound", silverVootFound);
            SteamUserStats.SetStat("TinVootFound", tinVootFound);
            // If StoreStats returns false, the flag stays set and the store is retried on the next
            // step.
            shouldStoreStats = !SteamUserStats.StoreStats();
        }
    }

    private void OnUserStatsReceived(UserStatsReceived_t callback)
    {
        if (!isInitialized || !SteamManager.IsInitialized) return;

        // a different game, this info is not ours
        if ((ulong)new CGameID(SteamUtils.GetAppID()) != callback.m_nGameID) return;

        // failed. optionally, could retry, but for now, just assume stray network issue
        if (callback.m_eResult != EResult.k_EResultOK)
        {
            DebugConsole.LogWarning("SteamStatsAndAchievements - user stats were not received properly");
            return;
        }

        // Replaces every achievement state and every counter with Steam's values. Progress counted
        // locally before this point is overwritten.
        DebugConsole.Log("Recieved stats and achievements from Steam");

        foreach (Achievement cheevo in trackedAchievements)
        {
            // The isAchieved value from Steam stops EvaluateAchievements and AwardAchievement from
            // unlocking the achievement again.
            SteamUserStats.GetAchievement(cheevo.achievement.ToString(), out cheevo.isAchieved);
            cheevo.steamSuppliedName = SteamUserStats.GetAchievementDisplayAttribute(cheevo.achievement.ToString(), "name");
            cheevo.steamSuppliedDesc = SteamUserStats.GetAchievementDisplayAttribute(cheevo.achievement.ToString(), "desc");
        }

        SteamUserStats.GetStat("MilesWalked", out milesWalked);
        SteamUserStats.GetStat("TimesShotFranky", out timesShotFranky);
        SteamUserStats.GetStat("FlowersFound", out flowersFound);
        SteamUserStats.GetStat("GoldVootFound", out goldVootFound);
        SteamUserStats.GetStat("SilverVootFound", out silverVootFound);
        SteamUserStats.GetStat("TinVootFound", out tinVootFound);

        hasValidStats = true;
    }

    private void OnUserStatsStored(UserStatsStored_t callback)
    {
        if (!isInitialized || !SteamManager.IsInitialized) return;

        // a different game, this info is not ours
        if ((ulong)new CGameID(SteamUtils.GetAppID()) != callback.m_nGameID) return;

        // An invalid-parameter result triggers a reload. A faked OK callback pulls Steam's current
        // values back into the local fields.
        if (callback.m_eResult == EResult.k_EResultInvalidParam)
        {
            DebugConsole.LogWarning("SteamStatsAndAchievements - some stats were not stored properly, re-syncing");
            UserStatsReceived_t statsCB = new UserStatsReceived_t();
            statsCB.m_eResult = EResult.k_EResultOK;
            statsCB.m_nGameID = (ulong)new CGameID(SteamUtils.GetAppID());
            OnUserStatsReceived(statsCB);
        }
        else if (callback.m_eResult != EResult.k_EResultOK)
        {
            DebugConsole.LogWarning("SteamStatsAndAchievements - failed to store stats: " + callback.m_eResult);
        }
    }

    private void OnAchievementStored(UserAchievementStored_t callback)
    {
        if (!isInitialized || !SteamManager.IsInitialized) return;

        // a different game, this info is not ours
        if ((ulong)new CGameID(SteamUtils.GetAppID()) != callback.m_nGameID) return;

        // A max progress of zero marks a full unlock; anything else is a progress update.
        if (0 == callback.m_nMaxProgress)
        {
            DebugConsole.Log("Achievement '" + callback.m_rgchAchievementName + "' Unlocked!");
        }
        else
        {
            DebugConsole.Log("Achievement '" + callback.m_rgchAchievementName + "' progress (" +
                                 callback.m_nCurProgress + "/" + callback.m_nMaxProgress + ")");
        }
    }

    public static void AwardAchievement(AchievementName cheevoName)
    {
        // Does nothing with no singleton or when the named achievement is already unlocked.
        if (singleton == null) return;

        foreach (Achievement cheevo in singleton.trackedAchievements)
        {
            if (cheevo.isAchieved) continue;

            if (cheevo.achievement == cheevoName)
            {
                singleton.UnlockAchievement(cheevo);
                break;
            }
        }
    }

    public static void PlayerHatesFranky()
    {
        if (singleton == null) return;
        // The FrankyHater rule reads this count on the next FixedUpdate.
        singleton.timesShotFranky++;
        singleton.shouldStoreStats = true;
    }

    /// <summary>
    /// Console command that clears every tracked achievement and all stats on Steam, including
    /// achievements, and stores the result. The args are ignored.
    /// </summary>
    public object DBC_ResetAchievements(params string[] args)
    {
        foreach (Achievement cheevo in trackedAchievements)
        {
            SteamUserStats.ClearAchievement(cheevo.achievement.ToString());
        }
        SteamUserStats.ResetAllStats(true);
        SteamUserStats.StoreStats();

        // Clearing both flags makes FixedUpdate request stats again and wait for them. The reload
        // then resets the local states and counters.
        hasValidStats = false;
        hasRequestedStats = false;

        return "resetting and reloading achievements and stats...";
    }
}
