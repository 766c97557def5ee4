/*
 * Holds game-wide tuning values and a singleton that tracks the Boxian clock, the time scales, the
 * player's bit count and the upgrade unlocks. Upgrade state lives in persistent global flags,
 * while the clock, day and bits live on the singleton. Each static accessor returns a fallback
 * when no singleton exists. Awake claims the singleton, and Start restores the saved clock and
 * registers debug commands. Each frame, Update advances the clock, and crossing into a new quarter
 * of the day makes it save and then reload the game.
 */
using UnityEngine;
using System;

public class ConstantsManager : MonoBehaviour {
    // Constants
	public const int BasePlayerHealth = 4;
	public const int PetalPiecesPerFlowerPetal = 4;
    
    // Data Structures
    // - Upgrades
    public enum UpgradeTypes 
    {
        /// <summary>
        /// UpgradeTypeNames is indexed by these integer values, so this enum and that array must
        /// keep the same order: PetalPiece1..16 are 1..16, NumPetalPieces is 17, WalletUpgrade1 is
        /// 18, WalletUpgrade2 is 19 and GrappleLength is 20.
        /// </summary>
        Invalid = 0,
        
        // Passive
		PetalPiece1, PetalPiece2, PetalPiece3, PetalPiece4,
		PetalPiece5, PetalPiece6, PetalPiece7, PetalPiece8,
		PetalPiece9, PetalPiece10, PetalPiece11, PetalPiece12,
		PetalPiece13, PetalPiece14, PetalPiece15, PetalPiece16,

		/// <summary>
		/// Marks the end of the petal range for the range checks below; it has a null name entry
		/// rather than an upgrade name.
		/// </summary>
		NumPetalPieces,
		        
        WalletUpgrade1,
		WalletUpgrade2,

        // Active
        GrappleLength,
    };
	
    /// <summary>
    /// Has 21 entries, one per enum value from Invalid through GrappleLength, so it must grow in
    /// step with the enum.
    /// </summary>
    private static readonly string[] UpgradeTypeNames = new string[] { "Invalid",
                                                                       
                                                                       "Purple Dahlia", "Purple Dahlia", "Purple Dahlia", "Purple Dahlia",
                                                                       "Purple Dahlia", "Purple Dahlia", "Purple Dahlia", "Purple Dahlia",
                                                                       "Purple Dahlia", "Purple Dahlia", "Purple Dahlia", "Purple Dahlia",
                                                                       "Purple Dahlia", "Purple Dahlia", "Purple Dahlia", "Purple Dahlia",
                                                                       
                                                                       null,
                                                                       
                                                                       "Bigger Wallet",
                                                                       "Naga Hide Wallet",
                                                                       
                                                                       "Long Grappler" };
    
    // Boxian Time Constants
    public enum BoxianQuarters { None = 0, Morning, Noon, Evening, Night };

    // Boxian Time Data
    public string[] delayStringFore;
    /// <summary>
    /// GetDelayString joins one random entry from this array with one from delayStringFore.
    /// </summary>
    public string[] delayStringAft;

	// Time Scaling
	[NonSerialized]
	public float worldTimeScale = 1f;
	[NonSerialized]
	public float playerTimeScale = 1f;
    
    // Boxian Time Data
    private double curBoxianNumericalTime = 0.0;
    private int curBoxianDay = 1;
    /// <summary>
    /// None is a sentinel meaning no quarter has been seen yet, so the first Update sets the
    /// quarter without a save and reload.
    /// </summary>
    private BoxianQuarters curBoxianTime = BoxianQuarters.None;
    
    // Data
	[NonSerialized]
	public static bool VisualizeSideScrollingPlanes = false;
    public static float fMin = 0.0001f;
    public static bool DoDebugChecks = false;

    // Class Constants
    public static float CharacterGravityConstant = 250f;
    public static Vector2 MaxSideVelocity = new Vector2(80, 80);

    // Character Movement Constants
    public static float MinSideScrollingCorrectiveDistance = 0.1f;
    public static float MaxSideScrollingCorrectiveDistance = 2f;
    public static float MinSideScrollingCorrectiveForce = 5f;
    public static float MaxSideScrollingCorrectiveForce = 20f;
    public static float PathingPlaneToleranceDistance = 0.1f;

    // Clock Constants
    public static double RealSecondsPerBoxianQuarter = 900.0;
    
    // Save Game
    public static string StartingSceneName = "City Streets Interiors - Depot";

    // Singleton
    private static ConstantsManager singleton = null;
    
    
    /// <summary>
    /// Returns the fixed fallback text unless the singleton exists and both arrays are non-empty;
    /// otherwise it picks a random fore and aft entry and wraps them as "(fore aft)".
    /// </summary>
    public static string GetDelayString()
    {
        string sDelayString  = "Just one sec, we're reticulating splines...";
        
		if (singleton == null) return sDelayString;
		
        if (singleton.delayStringFore == null || singleton.delayStringAft == null)
            return sDelayString;
        
        if (singleton.delayStringFore.Length <= 0 || singleton.delayStringAft.Length <= 0)
            return sDelayString;
        
        // The integer Random.Range excludes its upper bound, so the index always stays inside the
        // array.
        sDelayString = "(" + singleton.delayStringFore[UnityEngine.Random.Range(0, singleton.delayStringFore.Length)];
        sDelayString += " " + singleton.delayStringAft[UnityEngine.Random.Range(0, singleton.delayStringAft.Length)] + ")";
        return sDelayString;
    }
	
	// Access to the time scaling
	public static float WorldTimeScale
	{
		get
		{
            if (singleton == null)
	            return 0f;
			return singleton.worldTimeScale;
		}
	}
	
	public static float PlayerTimeScale
	{
		get
		{
            if (singleton == null)
	            return 0f;
			return singleton.playerTimeScale;
		}
	}
    
	// Access to the BoxTime values
	public static double CurBoxianNumericalTime
	{
		get
		{
            if (singleton == null)
	            return 0d;
			return singleton.curBoxianNumericalTime;
		}
	}

	public static int CurBoxianDay
	{
		get
		{
            if (singleton == null)
	            return 0;
			return singleton.curBoxianDay;
		}
	}
	
	public static BoxianQuarters CurBoxianTime
	{
		get
		{
            if (singleton == null)
	            return BoxianQuarters.None;
			return singleton.curBoxianTime;
		}
	}

	// Game state
	private bool isGameShuttingDown;
	public static bool IsGameShuttingDown
	{
		get
		{
            // With no manager present, the game is reported as shutting down.
            if (singleton == null)
	            return true;
			return singleton.isGameShuttingDown;
		}
	}
	
    // Upgrade interface
    public static bool IsUpgradeUnlocked(UpgradeTypes upgradeType)
    {
        // The key is "Unlocked" plus the enum name, for example "UnlockedWalletUpgrade1", and only
        // a stored value of exactly 1 counts as unlocked.
        if (PersistenceManager.GetGlobalFlag("Unlocked" + upgradeType.ToString()) == 1)
            return true;
        return false;
    }
    
    public static string GetUpgradeTypeName(UpgradeTypes upgradeType)
    {  
        // All sixteen petal pieces share one display name, so they skip the table lookup.
        if (upgradeType >= UpgradeTypes.PetalPiece1 && upgradeType < UpgradeTypes.NumPetalPieces)
        {
            return "Purple Dahlia";
        }
        
        int index = (int)upgradeType;
        if (index >= UpgradeTypeNames.Length)
            return "Invalid";
        
        return UpgradeTypeNames[index];
    }
    
    public static void UnlockUpgrade(UpgradeTypes upgradeType)
    {
        PersistenceManager.SetGlobalFlag("Unlocked" + upgradeType.ToString(), 1);
        
		// If we've unlocked any petal pieces
        if (upgradeType >= UpgradeTypes.PetalPiece1 && upgradeType < UpgradeTypes.NumPetalPieces)
		{
			// Runs only after the unlock flag has been written.
			PersistenceManager.PlayerSoul.UpdateMaxHealth(true);
        }
    }

	// Number of currently owned bits
	private int numOwnedBits = 0;
	public static int NumOwnedBits
	{
		get
		{
            if (singleton == null)
	            return 0;
			return singleton.numOwnedBits;
		}
		set
		{
			if (singleton == null)
	            return;
			singleton.numOwnedBits = value;
			
			// The cap depends on the wallet upgrades currently unlocked, so it can change over
			// time; the setter has no lower clamp.
			if (singleton.numOwnedBits > ConstantsManager.MaxBits)
				singleton.numOwnedBits = ConstantsManager.MaxBits;
			
			GUIManager.UpdateBitfoldUI();
		}
	}
	
	// Max capacity of bitfold (wallet size)
	public static int MaxBits
	{
		// WalletUpgrade2 is checked first, so it gives 1024 even if WalletUpgrade1 was never
		// unlocked.
		get
		{
			// 1 kilobyte wallet
			if(IsUpgradeUnlocked(UpgradeTypes.WalletUpgrade2))
				return 1024;

			// 512 byte wallet
			else if(IsUpgradeUnlocked(UpgradeTypes.WalletUpgrade1))
				return 512;

			// 256 byte wallet (default)
			else
				return 256;
		}
	}

 	void Awake() 
	{
		// Handle person using a duplicate GameObject (ignores all but the first instance)
		if (singleton != null && singleton != this)
        {
            DebugConsole.LogWarning("Warning: Duplicate singleton manager found");
            Destroy(gameObject);
			return;
		}

		// First instance is now the singleton
		singleton = this;
    }

    // Use this for initialization
    void Start() 
	{
        // Restores the saved day and time of day, but curBoxianTime stays None, so no reload
        // happens on the first frame after a load.
        if (PersistenceManager.IsSaveDataValid)
        {
            curBoxianNumericalTime = PersistenceManager.SavedBoxianNumericalTime;
            curBoxianDay = PersistenceManager.SavedBoxianDay;
        }
        
        DebugConsole.RegisterCommand("setcurtime", DBC_SetBoxianTime);
        DebugConsole.RegisterCommand("setboxiantime", DBC_SetBoxianTime);
        DebugConsole.RegisterCommand("setcurday", DBC_SetBoxianDay);
        DebugConsole.RegisterCommand("setboxianday", DBC_SetBoxianDay);        
        DebugConsole.RegisterCommand("setcurrency", DBC_SetNumBits);
        DebugConsole.RegisterCommand("setbits", DBC_SetNumBits);
		DebugConsole.RegisterCommand("setnumbits", DBC_SetNumBits);
    }
	
	void Update()
	{
        // Perform boxian time calculations
        float timeScaledDeltaTime = Time.deltaTime * ConstantsManager.WorldTimeScale;
        // A full day is four quarters of 900 real seconds, 3600 in all, at a world scale of 1; a
        // 0.02 s frame adds about 0.0000056 of a day.
        curBoxianNumericalTime += timeScaledDeltaTime / (RealSecondsPerBoxianQuarter * 4.0);
        
        // Roll Boxian day if necessary
        while (curBoxianNumericalTime >= 1.0)
        {
            curBoxianNumericalTime -= 1.0;
            curBoxianDay++;
        }
        
        // Fetch current quarter of day
        BoxianQuarters curDayQuarter = BoxianQuarters.None;
        // Maps the day fraction to quarters: [0, 0.25) is Morning and so on; exactly 0.5 falls
        // into Evening.
        if (curBoxianNumericalTime < 0.25)
            curDayQuarter = BoxianQuarters.Morning;
        else if (curBoxianNumericalTime < 0.50)
            curDayQuarter = BoxianQuarters.Noon;
        else if (curBoxianNumericalTime < 0.75)
            curDayQuarter = BoxianQuarters.Evening;
        else
            curDayQuarter = BoxianQuarters.Night;
            
        // if it's a new quarter of the day, save and reload the game
        if (curBoxianTime != curDayQuarter)
        {
            bool shouldReload = false;
            // Saves and reloads only when moving from a real quarter, never from the initial None.
            // The save must come before the load so that the load reads the current state.
            if (curBoxianTime != BoxianQuarters.None)
            {
                shouldReload = true;
            }
            curBoxianTime = curDayQuarter;
            if (shouldReload)
            {
                PersistenceManager.Save(true);
                PersistenceManager.Load(true);
            }
        }
	}

	void OnApplicationQuit()
	{
		// Lets IsGameShuttingDown report true while the application quits.
		isGameShuttingDown = true;
	}

    // Debug Commands
    public object DBC_SetBoxianTime(params string[] args)
    {
        if (args.Length < 2)
        {
            return "syntax: settime <0.0-1.0>";
        }

        // Accepts any number; a value of 2.5 is reduced by the next Update to 0.5, which is
        // Evening, and adds two days.
        curBoxianNumericalTime = Convert.ToSingle(args[1]);
                           
        return "Boxian Time has been set to " + curBoxianNumericalTime;
    }

    public object DBC_SetBoxianDay(params string[] args)
    {
        if (args.Length < 2)
        {
            return "syntax: setday <1-inf>";
        }

        // Sets the day directly with no range check.
        curBoxianDay = Convert.ToInt32(args[1]);
                           
        return "Boxian Day has been set to " + curBoxianDay;
    }

    public object DBC_SetNumBits(params string[] args)
    {
        if (args.Length < 2)
        {
            return "syntax: setnumbits <0-inf>";
        }
        
		// Math.Max supplies the lower clamp and the NumOwnedBits setter supplies the upper one, so
		// "setbits 5000" with no wallet upgrades stores 256.
		NumOwnedBits = Math.Max(0, Convert.ToInt32(args[1]));
        return "Num Owned Bits: " + NumOwnedBits;
    }
}
