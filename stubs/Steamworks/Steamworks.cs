// Stand-in for the Steam client behind Steamworks.NET (the surface SteamManager and SteamStatsAndAchievements call): no licence unless a test says so; then stats and achievements kept in memory, callbacks delivered on RunCallbacks.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Steamworks
{
	public enum EResult { k_EResultOK = 1, k_EResultInvalidParam = 8 }

	public struct AppId_t
	{
		public static readonly AppId_t Invalid = new AppId_t(0);
		public uint m_AppId;
		public AppId_t(uint value) { m_AppId = value; }
	}

	public struct CGameID
	{
		public ulong m_GameID;
		public CGameID(AppId_t appId) { m_GameID = appId.m_AppId; }
		public static explicit operator ulong(CGameID id) { return id.m_GameID; }
	}

	public struct UserStatsReceived_t
	{
		public ulong m_nGameID;
		public EResult m_eResult;
	}

	public struct UserStatsStored_t
	{
		public ulong m_nGameID;
		public EResult m_eResult;
	}

	public struct UserAchievementStored_t
	{
		public ulong m_nGameID;
		public string m_rgchAchievementName;
		public uint m_nCurProgress;
		public uint m_nMaxProgress;
	}

	public delegate void SteamAPIWarningMessageHook_t(int nSeverity, StringBuilder pchDebugText);

	class Listener
	{
		public Type type;
		public object owner;
		public Action<object> deliver;
		/// <summary>A listener whose owner (a component) has been destroyed hears nothing more.</summary>
		public bool Gone { get { UnityEngine.Object o = owner as UnityEngine.Object; return (object)o != null && o == null; } }
	}

	/// <summary>The client's state: licence, running, the stored stats and achievements, queued callbacks.</summary>
	static class SteamState
	{
		public const uint LicensedAppId = 1000;
		public static bool licensed, running;
		public static SteamAPIWarningMessageHook_t warningHook;
		public static Dictionary<string, int> intStats = new Dictionary<string, int>();
		public static Dictionary<string, float> floatStats = new Dictionary<string, float>();
		public static HashSet<string> achieved = new HashSet<string>();
		public static List<string> newlyAchieved = new List<string>();
		public static List<object> queued = new List<object>();
		public static List<Listener> listeners = new List<Listener>();

		static SteamState() { UnityEngine.Engine.resetHooks += Reset; }

		public static bool Active { get { return licensed && running; } }
		public static ulong GameId { get { return (ulong)new CGameID(new AppId_t(LicensedAppId)); } }

		public static void Reset()
		{
			licensed = running = false; warningHook = null;
			intStats.Clear(); floatStats.Clear(); achieved.Clear(); newlyAchieved.Clear(); queued.Clear(); listeners.Clear();
		}
	}

	public static class SteamAPI
	{
		/// <summary>Test-only: the Steam client runs and this user holds a licence for the game (true), or not (false, the default).</summary>
		public static void SetLicensedForTest(bool licensed) { SteamState.licensed = licensed; if (!licensed) SteamState.running = false; }

		/// <summary>True (the game must quit and be started through Steam) unless the game is licensed.</summary>
		public static bool RestartAppIfNecessary(AppId_t appId) { return !SteamState.licensed; }
		public static bool Init() { SteamState.running = SteamState.licensed; return SteamState.running; }
		public static void Shutdown() { SteamState.running = false; }

		/// <summary>Delivers the queued callbacks, in order, to the live listeners of their type.</summary>
		public static void RunCallbacks()
		{
			List<object> batch = SteamState.queued.ToList();
			SteamState.queued.Clear();
			foreach (object data in batch)
			{
				SteamState.listeners.RemoveAll(l => l.Gone);
				foreach (Listener l in SteamState.listeners.ToList())
					if (l.type == data.GetType() && !l.Gone) l.deliver(data);
			}
		}
	}

	public static class SteamClient
	{
		public static void SetWarningMessageHook(SteamAPIWarningMessageHook_t hook) { SteamState.warningHook = hook; }
	}

	public static class SteamUtils
	{
		/// <summary>The game's app id while the client runs with the licence; Invalid otherwise.</summary>
		public static AppId_t GetAppID() { return SteamState.Active ? new AppId_t(SteamState.LicensedAppId) : AppId_t.Invalid; }
	}

	public class Callback<T> where T : struct
	{
		public delegate void DispatchDelegate(T param);
		public Callback(DispatchDelegate func)
		{
			SteamState.listeners.Add(new Listener { type = typeof(T), owner = func.Target, deliver = data => func((T)data) });
		}
	}

	/// <summary>Every call answers false / does nothing unless the client runs with the licence.</summary>
	public static class SteamUserStats
	{
		/// <summary>Queues UserStatsReceived_t (this game, OK) for the next RunCallbacks.</summary>
		public static bool RequestCurrentStats()
		{
			if (!SteamState.Active) return false;
			SteamState.queued.Add(new UserStatsReceived_t { m_nGameID = SteamState.GameId, m_eResult = EResult.k_EResultOK });
			return true;
		}

		public static bool GetStat(string name, out int value)
		{
			value = 0;
			if (!SteamState.Active) return false;
			SteamState.intStats.TryGetValue(name, out value);
			return true;
		}

		public static bool GetStat(string name, out float value)
		{
			value = 0f;
			if (!SteamState.Active) return false;
			SteamState.floatStats.TryGetValue(name, out value);
			return true;
		}

		public static bool SetStat(string name, int value)
		{
			if (!SteamState.Active) return false;
			SteamState.intStats[name] = value;
			return true;
		}

		public static bool SetStat(string name, float value)
		{
			if (!SteamState.Active) return false;
			SteamState.floatStats[name] = value;
			return true;
		}

		public static bool GetAchievement(string name, out bool achieved)
		{
			achieved = false;
			if (!SteamState.Active) return false;
			achieved = SteamState.achieved.Contains(name);
			return true;
		}

		public static bool SetAchievement(string name)
		{
			if (!SteamState.Active) return false;
			if (SteamState.achieved.Add(name)) SteamState.newlyAchieved.Add(name);
			return true;
		}

		public static bool ClearAchievement(string name)
		{
			if (!SteamState.Active) return false;
			SteamState.achieved.Remove(name);
			SteamState.newlyAchieved.Remove(name);
			return true;
		}

		public static bool ResetAllStats(bool achievementsToo)
		{
			if (!SteamState.Active) return false;
			SteamState.intStats.Clear();
			SteamState.floatStats.Clear();
			if (achievementsToo) { SteamState.achieved.Clear(); SteamState.newlyAchieved.Clear(); }
			return true;
		}

		/// <summary>Queues UserStatsStored_t (OK), then UserAchievementStored_t for each achievement set since the last store.</summary>
		public static bool StoreStats()
		{
			if (!SteamState.Active) return false;
			SteamState.queued.Add(new UserStatsStored_t { m_nGameID = SteamState.GameId, m_eResult = EResult.k_EResultOK });
			foreach (string name in SteamState.newlyAchieved)
				SteamState.queued.Add(new UserAchievementStored_t { m_nGameID = SteamState.GameId, m_rgchAchievementName = name, m_nCurProgress = 0, m_nMaxProgress = 0 });
			SteamState.newlyAchieved.Clear();
			return true;
		}

		/// <summary>"name" gives the achievement's API name (no Steam back end holds display names), anything else "".</summary>
		public static string GetAchievementDisplayAttribute(string name, string key)
		{
			if (!SteamState.Active) return "";
			return key == "name" ? name : "";
		}
	}
}
