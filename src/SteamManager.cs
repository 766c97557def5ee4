/*
 * Starts the Steamworks API once and keeps this component alive across scene loads as a static
 * singleton. Awake restarts the game through Steam when required, initializes the API, routes
 * Steam warnings to the debug console and finds the stats component on the same GameObject. Any
 * failure clears the singleton and destroys the object. FixedUpdate pumps Steam callbacks, and
 * OnApplicationQuit shuts the API down only if Init succeeded.
 */
using UnityEngine;

public class SteamManager : MonoBehaviour {
	private static SteamManager singleton = null;
	
	bool steamInitialized = false;
	public static bool IsInitialized {
		get {
			if (singleton == null) { return false; }
			return singleton.steamInitialized;
		}
	}
	
	/// <summary>
	/// Held in a field so the delegate stays referenced for as long as native code may call it.
	/// </summary>
	Steamworks.SteamAPIWarningMessageHook_t steamAPIWarningMessageHook;
	private static void SteamAPIDebugTextHook(int severity, System.Text.StringBuilder debugText) {
		DebugConsole.LogWarning(debugText);
	}
	
	private SteamStatsAndAchievements steamStatsAndAchievements;
	public static SteamStatsAndAchievements StatsAndAchievements {
		get {
			if (singleton == null) { return null; }
			return singleton.steamStatsAndAchievements;
		}
	}

	void Awake()
	{
		bool duplicate = false;
		if (singleton != null && singleton != this) {
			duplicate = true;
		}
		
		if (duplicate) {
			Destroy(gameObject);
			return;
		}
		
		singleton = this;
		DontDestroyOnLoad(gameObject);
		
		try {
			// Application.Quit only requests the exit, so the rest of Awake still runs.
			if (Steamworks.SteamAPI.RestartAppIfNecessary(Steamworks.AppId_t.Invalid)) {
				Application.Quit();
			}
		}
		catch (System.DllNotFoundException) {
			// We catch this exception here, as it will be the first occurrence of it.
			DebugConsole.LogError("Steamworks Error - could not load library steam_api.dll/so/dylib. It's like not in the correct location.");
			// Clearing singleton makes IsInitialized return false and StatsAndAchievements return
			// null.
			singleton = null;
			Destroy(gameObject);
			return;
		}
		steamInitialized = Steamworks.SteamAPI.Init();
		if (!steamInitialized) {
			DebugConsole.LogError("Steamworks Error - SteamAPI_Init() failed.");
			singleton = null;
			Destroy(gameObject);
			return;
		}
		DebugConsole.Log("Steamworks initialized");
		
		
		steamAPIWarningMessageHook = new Steamworks.SteamAPIWarningMessageHook_t(SteamAPIDebugTextHook);
		Steamworks.SteamClient.SetWarningMessageHook(steamAPIWarningMessageHook);
		
		steamStatsAndAchievements = gameObject.GetComponent<SteamStatsAndAchievements>();
	}
	
	void OnEnable() {
		// A bit wasteful, but safe.
		if (singleton == null) {
			singleton = this;
		}
		
		// Registers the hook only on a client that Awake initialized, if it has none yet.
		if (steamInitialized && steamAPIWarningMessageHook == null) {
			steamAPIWarningMessageHook = new Steamworks.SteamAPIWarningMessageHook_t(SteamAPIDebugTextHook);
			Steamworks.SteamClient.SetWarningMessageHook(steamAPIWarningMessageHook);
		}
	}

	void FixedUpdate() {
		// Req'd for the direct 2.0 API
		Steamworks.SteamAPI.RunCallbacks();
	}

	void OnApplicationQuit()
	{
		if (steamInitialized) {
			Steamworks.SteamAPI.Shutdown();
		}
	}
}
