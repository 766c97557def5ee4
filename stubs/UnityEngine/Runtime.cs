// Stand-in for the Unity engine (the game's host): clock, input fed by the host, application and
// scenes, logging, PlayerPrefs kept in a file, screen and quality settings, resources, the project
// settings file (layers, tags, layer pairs that do not collide) and immediate-mode GUI.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, OSXDashboardPlayer = 4, WindowsWebPlayer = 5,
		WindowsEditor = 7, IPhonePlayer = 8, PS3 = 9, XBOX360 = 10, Android = 11, LinuxPlayer = 13, LinuxWebPlayer = 14,
		FlashPlayer = 15, WebGLPlayer = 17, MetroPlayerX86 = 18, WSAPlayerX86 = 18, PS4 = 25, XboxOne = 27
	}

	public static class Time
	{
		/// <summary>
		/// Nothing sets scale, so it stays 1, and outside fixed steps deltaTime always equals
		/// unscaledDeltaTime. Unity lets Time.timeScale change it.
		/// </summary>
		static float dt, scale = 1f;
		internal static bool inFixedStep;
		internal static float timeSinceLevelLoadStart;
		public static float time { get; private set; }
		public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : dt; } }
		public static float unscaledDeltaTime { get; private set; }
		public static float fixedDeltaTime { get; set; }
		public static float realtimeSinceStartup { get; private set; }
		public static float timeSinceLevelLoad { get { return time - timeSinceLevelLoadStart; } }
		public static int frameCount { get; private set; }
		internal static void Reset() { dt = 0; scale = 1f; time = 0; unscaledDeltaTime = 0; fixedDeltaTime = 0.02f; realtimeSinceStartup = 0; frameCount = 0; timeSinceLevelLoadStart = 0; inFixedStep = false; }
		internal static void Advance(float realDt)
		{
			unscaledDeltaTime = realDt;
			dt = realDt * scale;
			time += dt;
			realtimeSinceStartup += realDt;
			frameCount++;
		}
		static Time() { Reset(); }
	}

	public static class Input
	{
		static HashSet<KeyCode> held = new HashSet<KeyCode>(), last = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
		static Dictionary<string, float> axes = new Dictionary<string, float>();
		static HashSet<KeyCode> heldSinceLastFrame = new HashSet<KeyCode>();
		public static Vector3 mousePosition { get; set; }
		public static bool mousePresent { get { return true; } }
		public static string[] joystickNames = new string[0];
		public static string inputString { get; private set; }

		internal static void Reset()
		{
			held.Clear(); last.Clear(); down.Clear(); up.Clear(); axes.Clear(); heldSinceLastFrame.Clear();
			mousePosition = Vector3.zero; joystickNames = new string[0]; inputString = "";
		}
		/// <summary>The host presses or releases a key, mouse button or joystick button.</summary>
		public static void SetKey(KeyCode key, bool pressed)
		{
			if (pressed) { held.Add(key); heldSinceLastFrame.Add(key); } else held.Remove(key);
		}
		/// <summary>The host moves a joystick axis ("Joy1 Axis 1" .. ) or a mouse axis ("Mouse X").</summary>
		public static void SetAxis(string name, float value) { axes[name] = value; }
		internal static void BeginFrame()
		{
			down = new HashSet<KeyCode>(held.Union(heldSinceLastFrame).Where(k => !last.Contains(k)));
			up = new HashSet<KeyCode>(last.Where(k => !held.Contains(k)));
			// Key codes in the printable ASCII range become their own characters, with no shift or
			// keyboard layout applied. Unity gives the text the user actually typed.
			inputString = new string(down.Where(k => (int)k >= 32 && (int)k < 127).Select(k => (char)k).ToArray());
		}
		internal static void EndFrame() { last = new HashSet<KeyCode>(held); heldSinceLastFrame.Clear(); }

		public static bool GetKey(KeyCode key) { return held.Contains(key) || down.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
		/// <summary>
		/// An axis the host never set reads 0. Unity throws for an axis name that is not set up in
		/// its input settings.
		/// </summary>
		public static float GetAxisRaw(string name) { float v; return axes.TryGetValue(name, out v) ? v : 0f; }
		public static bool anyKeyDown { get { return down.Count > 0; } }
		public static string[] GetJoystickNames() { return joystickNames; }
		public static void ResetInputAxes() { axes.Clear(); held.Clear(); down.Clear(); }
		internal static IEnumerable<KeyCode> KeysDown { get { return down; } }
		internal static IEnumerable<string> AxisNames { get { return axes.Keys; } }
	}

	public class AsyncOperation
	{
		public bool isDone { get; internal set; }
	}

	public static class Application
	{
		static RuntimePlatform? platformOverride;
		static string persistentPath;
		public static string loadedLevelName { get; internal set; }
		public static int loadedLevel { get; internal set; }
		public static string absoluteURL { get; set; }
		/// <summary>URLs handed to OpenURL and scripts handed to ExternalEval, in order (recorded for the host).</summary>
		public static readonly List<string> openedURLs = new List<string>(), evaluatedScripts = new List<string>();
		/// <summary>Set by Quit: the host's loop ends.</summary>
		public static bool quitRequested { get; private set; }

		public static RuntimePlatform platform
		{
			get
			{
				if (platformOverride.HasValue) return platformOverride.Value;
				if (OperatingSystem.IsWindows()) return RuntimePlatform.WindowsPlayer;
				if (OperatingSystem.IsMacOS()) return RuntimePlatform.OSXPlayer;
				return RuntimePlatform.LinuxPlayer;
			}
		}
		/// <summary>Test-only: run as if on another platform.</summary>
		public static void SetPlatformForTest(RuntimePlatform p) { platformOverride = p; }
		public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }
		/// <summary>
		/// Unity's persistentDataPath is read-only and follows the company and product names. Here
		/// it is a fixed folder unless assigned, and assigning it reloads the prefs from the new
		/// place.
		/// </summary>
		public static string persistentDataPath
		{
			get { return persistentPath ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "GameHost"); }
			set { persistentPath = value; PlayerPrefs.Reload(); }
		}
		internal static void Reset()
		{
			platformOverride = null; absoluteURL = ""; loadedLevelName = ""; loadedLevel = -1;
			openedURLs.Clear(); evaluatedScripts.Clear(); quitRequested = false;
		}
		public static void LoadLevel(string name) { Engine.LoadLevel(name); }
		/// <summary>
		/// Returns an operation already marked done. Unity's operation finishes over later frames
		/// and reports its progress.
		/// </summary>
		public static AsyncOperation LoadLevelAsync(string name) { Engine.LoadLevel(name); return new AsyncOperation { isDone = true }; }
		/// <summary>
		/// Only records the URL or script, and Quit only raises a flag. Unity opens the browser,
		/// runs the script in the page and closes the player.
		/// </summary>
		public static void OpenURL(string url) { openedURLs.Add(url); }
		public static void ExternalEval(string script) { evaluatedScripts.Add(script); }
		public static void Quit() { quitRequested = true; }
	}

	public enum LogType { Error, Assert, Warning, Log, Exception }

	public static class Debug
	{
		/// <summary>Where log lines go; the console replacement and the host may listen.</summary>
		public static event Action<string, LogType> logged;
		/// <summary>
		/// Always true here; Unity gives false in builds that are not development builds.
		/// </summary>
		public static bool isDebugBuild { get { return true; } }
		static void Write(object message, LogType type)
		{
			string text = message == null ? "Null" : message.ToString();
			if (logged != null) logged(text, type);
			else Console.WriteLine((type == LogType.Log ? "" : type + ": ") + text);
		}
		public static void Log(object message) { Write(message, LogType.Log); }
		public static void Log(object message, Object context) { Write(message, LogType.Log); }
		public static void LogWarning(object message) { Write(message, LogType.Warning); }
		public static void LogWarning(object message, Object context) { Write(message, LogType.Warning); }
		public static void LogError(object message) { Write(message, LogType.Error); }
		public static void LogError(object message, Object context) { Write(message, LogType.Error); }
		public static void LogException(Exception e) { Write(e, LogType.Exception); }
		/// <summary>
		/// The draw calls here and in Gizmos do nothing. Unity shows the lines in the Scene view.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
		public static void DrawRay(Vector3 start, Vector3 dir) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
		public static void Break() { }
		public static void DebugBreak() { }
	}

	public static class Gizmos
	{
		public static Color color { get; set; }
		public static void DrawLine(Vector3 a, Vector3 b) { }
		public static void DrawRay(Vector3 a, Vector3 d) { }
		public static void DrawWireSphere(Vector3 c, float r) { }
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;
		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }
		static Dictionary<string, string> Values { get { if (values == null) Reload(); return values; } }
		internal static void Reload()
		{
			values = new Dictionary<string, string>();
			if (!File.Exists(FilePath)) return;
			foreach (string line in File.ReadAllLines(FilePath))
			{
				int tab = line.IndexOf('\t');
				if (tab > 0) values[Uri.UnescapeDataString(line.Substring(0, tab))] = Uri.UnescapeDataString(line.Substring(tab + 1));
			}
		}
		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { Values.Remove(key); }
		public static void SetInt(string key, int value) { Values[key] = "i" + value.ToString(CultureInfo.InvariantCulture); }
		public static void SetFloat(string key, float value) { Values[key] = "f" + value.ToString("R", CultureInfo.InvariantCulture); }
		public static void SetString(string key, string value) { Values[key] = "s" + value; }
		public static int GetInt(string key, int defaultValue = 0)
		{
			string v; int r;
			return Values.TryGetValue(key, out v) && v.StartsWith("i") && int.TryParse(v.Substring(1), NumberStyles.Integer, CultureInfo.InvariantCulture, out r) ? r : defaultValue;
		}
		public static float GetFloat(string key, float defaultValue = 0f)
		{
			string v; float r;
			return Values.TryGetValue(key, out v) && v.StartsWith("f") && float.TryParse(v.Substring(1), NumberStyles.Float, CultureInfo.InvariantCulture, out r) ? r : defaultValue;
		}
		public static string GetString(string key, string defaultValue = "")
		{
			string v;
			return Values.TryGetValue(key, out v) && v.StartsWith("s") ? v.Substring(1) : defaultValue;
		}
		/// <summary>Writes the prefs to their file; Unity also does so when the application quits.</summary>
		public static void Save()
		{
			Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
			File.WriteAllLines(FilePath, Values.Select(p => Uri.EscapeDataString(p.Key) + "\t" + Uri.EscapeDataString(p.Value)));
		}
	}

	public struct Resolution
	{
		public int width, height, refreshRate;
		public override string ToString() { return width + " x " + height + " @ " + refreshRate + "Hz"; }
	}

	public static class Screen
	{
		static int w = 1280, h = 720;
		public static int width { get { return w; } }
		public static int height { get { return h; } }
		public static bool fullScreen { get; set; }
		public static bool showCursor { get; set; }
		public static Resolution[] resolutions
		{
			get { return new[] { new Resolution { width = 1024, height = 768, refreshRate = 60 }, new Resolution { width = 1280, height = 720, refreshRate = 60 }, new Resolution { width = 1920, height = 1080, refreshRate = 60 } }; }
		}
		/// <summary>
		/// Takes effect at once, where Unity switches at the end of the current frame. The
		/// resolutions list is three fixed modes rather than the display's own modes.
		/// </summary>
		public static void SetResolution(int width, int height, bool full) { w = width; h = height; fullScreen = full; }
		internal static void Reset() { w = 1280; h = 720; fullScreen = false; showCursor = true; }
	}

	public static class QualitySettings
	{
		static int level = 3;
		public static string[] names { get { return new[] { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" }; } }
		public static int GetQualityLevel() { return level; }
		public static void SetQualityLevel(int index) { level = Mathf.Clamp(index, 0, names.Length - 1); }
		internal static void Reset() { level = 3; }
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	public static class Resources
	{
		/// <summary>A TextAsset from the game's Resources folder (copied beside the program), by path without extension.</summary>
		public static Object Load(string path)
		{
			// Reads as text any file at the path, or any file named by the path plus an extension.
			// Unity loads assets of every kind from the built resources, and never reads them as
			// loose files.
			string dir = Path.Combine(AppContext.BaseDirectory, "Resources");
			string full = Path.Combine(dir, path);
			string file = File.Exists(full) ? full : Directory.Exists(Path.GetDirectoryName(full)) ? Directory.GetFiles(Path.GetDirectoryName(full), Path.GetFileName(full) + ".*").FirstOrDefault() : null;
			if (file == null) return null;
			return new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) };
		}
		public static Object Load(string path, Type type) { Object o = Load(path); return o != null && type.IsInstanceOfType(o) ? o : null; }
	}

	/// <summary>The project settings file that ships with the game: layer names, tags, layer pairs that do not collide.</summary>
	public static class ProjectSettings
	{
		public static string[] Layers = new string[32];
		public static string[] Tags = new string[0];
		internal static bool[,] ignored = new bool[32, 32];
		static Dictionary<string, int> executionOrder = new Dictionary<string, int>();
		/// <summary>The script execution order of a component type (0 unless the settings give one).</summary>
		internal static int ExecutionOrder(Type type) { int o; return executionOrder.TryGetValue(type.Name, out o) ? o : 0; }
		static ProjectSettings()
		{
			string file = Path.Combine(AppContext.BaseDirectory, "ProjectSettings.txt");
			List<string> tags = new List<string> { "Untagged", "Respawn", "Finish", "EditorOnly", "MainCamera", "Player", "GameController" };
			if (File.Exists(file))
				foreach (string raw in File.ReadAllLines(file))
				{
					string line = raw.Trim();
					if (line.Length == 0 || line.StartsWith("#")) continue;
					string[] kv = line.Split(new[] { ':' }, 2);
					string key = kv[0].Trim(), value = kv.Length > 1 ? kv[1].Trim() : "";
					if (key.StartsWith("layer ")) Layers[int.Parse(key.Substring(6))] = value;
					else if (key == "tag") { if (!tags.Contains(value)) tags.Add(value); }
					else if (key.StartsWith("order ")) executionOrder[key.Substring(6).Trim()] = int.Parse(value);
					else if (key == "ignore")
					{
						string[] pair = value.Split(',');
						int a = Array.IndexOf(Layers, pair[0].Trim()), b = Array.IndexOf(Layers, pair[1].Trim());
						if (a >= 0 && b >= 0) ignored[a, b] = ignored[b, a] = true;
					}
				}
			Tags = tags.ToArray();
		}
	}

	public struct LayerMask
	{
		public static int NameToLayer(string name) { return Array.IndexOf(ProjectSettings.Layers, name); }
	}

	public static class GUILayout
	{
		static readonly HashSet<string> pressed = new HashSet<string>();
		/// <summary>What OnGUI drew this frame, for the host to read.</summary>
		public static readonly List<string> drawn = new List<string>();
		/// <summary>The host clicks the button with this text: it returns true at its next draw.</summary>
		public static void Press(string buttonText) { pressed.Add(buttonText); }
		public static void Label(string text, params GUILayoutOption[] options) { drawn.Add(text); }
		public static bool Button(string text, params GUILayoutOption[] options) { drawn.Add(text); return pressed.Remove(text); }
		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }
	}

	public class GUILayoutOption { }
}
