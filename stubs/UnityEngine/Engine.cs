// Stand-in for the Unity engine (the game's host): the player loop that the host drives. Frame()
// runs one frame (Start, fixed steps with physics, Update, LateUpdate, OnGUI, then the
// Destroy calls of the frame); RegisterScene() and Reset() are the host's part.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		internal static List<GameObject> objects = new List<GameObject>();
		static List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();
		static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static string pendingLevel;
		static bool inFrame;
		internal static bool building;
		/// <summary>While a scene builder runs: Awake and OnEnable wait until the whole scene stands, as in a scene load.</summary>
		internal static bool loading;
		static float fixedTime;
		static readonly Dictionary<Type, Dictionary<string, MethodInfo[]>> methodCache = new Dictionary<Type, Dictionary<string, MethodInfo[]>>();

		/// <summary>Exceptions thrown by game code during calls the engine made; logged as Unity does.</summary>
		public static readonly List<Exception> exceptions = new List<Exception>();
		internal static Action resetHooks;

		public static void RegisterScene(string name, Action builder) { scenes[name] = builder; }
		public static bool HasScene(string name) { return name != null && scenes.ContainsKey(name); }

		/// <summary>A clean engine: no objects, time at zero, default input, platform and prefs path.</summary>
		public static void Reset()
		{
			foreach (GameObject go in objects)
			{
				go.destroyed = true;
				foreach (Component c in go.components) c.destroyed = true;
			}
			objects.Clear();
			pendingDestroys.Clear();
			scenes.Clear();
			exceptions.Clear();
			pendingLevel = null;
			inFrame = false;
			fixedTime = 0;
			Time.Reset();
			Input.Reset();
			Application.Reset();
			Screen.Reset();
			QualitySettings.Reset();
			Physics.Reset();
			if (resetHooks != null) resetHooks();
		}

		public static void Frame() { Frame(1f / 60f); }
		public static void Frame(float dt)
		{
			inFrame = true;
			try
			{
				Time.Advance(dt);
				Input.BeginFrame();
				RunStarts();
				Time.inFixedStep = true;
				while (fixedTime + Time.fixedDeltaTime <= Time.time + 1e-5f)
				{
					fixedTime += Time.fixedDeltaTime;
					Broadcast("FixedUpdate");
					Physics.Step();
				}
				Time.inFixedStep = false;
				RunStarts();
				Broadcast("Update");
				Broadcast("LateUpdate");
				GUILayout.drawn.Clear();
				// OnGUI runs once per frame here. Unity calls it once for each GUI event, which
				// can be several times per frame.
				Broadcast("OnGUI");
				if (pendingLevel != null) { string level = pendingLevel; pendingLevel = null; DoLoadLevel(level); }
				RunDestroys();
			}
			finally
			{
				Time.inFixedStep = false;
				Input.EndFrame();
				inFrame = false;
			}
		}

		/// <summary>The application quits: OnApplicationQuit to every behaviour, then the prefs are written.</summary>
		public static void Quit()
		{
			foreach (MonoBehaviour mb in LiveBehaviours()) Call(mb, "OnApplicationQuit", null);
			PlayerPrefs.Save();
		}

		/// <summary>Runs frames until the game time has advanced by seconds.</summary>
		public static void Run(float seconds, float dt = 1f / 60f)
		{
			float end = Time.time + seconds - dt * 0.5f;
			while (Time.time < end) Frame(dt);
		}

		static IEnumerable<MonoBehaviour> LiveBehaviours()
		{
			foreach (GameObject go in objects.ToArray())
			{
				if (go.destroyed || !go.activeInHierarchy) continue;
				foreach (Component c in go.components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null && IsLive(mb)) yield return mb;
				}
			}
		}

		/// <summary>Enabled, not destroyed, on an active object: what the player loop calls.</summary>
		static bool IsLive(MonoBehaviour mb) { return !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy; }

		static void RunStarts()
		{
			foreach (MonoBehaviour mb in LiveBehaviours())
			{
				if (mb.started) continue;
				mb.started = true;
				Call(mb, "Start", null);
			}
		}

		static void Broadcast(string method)
		{
			foreach (MonoBehaviour mb in LiveBehaviours().ToList())
				if (mb.started && IsLive(mb)) Call(mb, method, null);
		}

		static void RunDestroys()
		{
			foreach (KeyValuePair<Object, float> p in pendingDestroys.ToList())
			{
				if (p.Value > Time.time + 1e-5f) continue;
				pendingDestroys.Remove(p);
				if (p.Key) DestroyNow(p.Key);
			}
		}

		internal static void ScheduleDestroy(Object obj, float time) { pendingDestroys.Add(new KeyValuePair<Object, float>(obj, time)); }

		internal static void DestroyNow(Object obj)
		{
			GameObject go = obj as GameObject;
			if (go != null)
			{
				foreach (Transform child in go.transform.children.ToList()) DestroyNow(child.gameObject);
				bool active = go.activeInHierarchy;
				foreach (Component c in go.components.ToList()) DestroyComponent(c, active);
				if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
				go.destroyed = true;
				objects.Remove(go);
				return;
			}
			Component comp = obj as Component;
			// Destroying a Transform here destroys its whole GameObject. Unity refuses instead: it
			// logs an error that the Transform component cannot be destroyed and leaves the object
			// in place.
			if (comp is Transform) { DestroyNow(comp.gameObject); return; }
			if (comp != null)
			{
				DestroyComponent(comp, comp.gameObject.activeInHierarchy);
				comp.gameObject.components.Remove(comp);
				return;
			}
			obj.destroyed = true;
		}

		static void DestroyComponent(Component c, bool active)
		{
			if (c.destroyed) return;
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && mb.awoken)
			{
				if (active && mb.enabled) Call(mb, "OnDisable", null);
				Call(mb, "OnDestroy", null);
			}
			c.destroyed = true;
		}

		/// <summary>Awake once on the first activation, then OnEnable when the behaviour is enabled.</summary>
		internal static void Awaken(Component c)
		{
			if (loading) return;
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null) { if (!c.destroyed && (!(c is Behaviour) || ((Behaviour)c).enabled)) c.EngineEnabled(); return; }
			if (mb.destroyed) return;
			if (!mb.awoken)
			{
				mb.awoken = true;
				Call(mb, "Awake", null);
			}
			if (IsLive(mb)) Call(mb, "OnEnable", null);
		}

		internal static void ActivationChanged(GameObject go, bool nowActive)
		{
			if (loading) return;
			List<Transform> subtree = new List<Transform> { go.transform };
			foreach (Transform c in go.transform.children.ToList()) Collect(c, subtree);
			foreach (Transform t in subtree)
				foreach (Component c in t.gameObject.components.ToArray())
				{
					if (c.destroyed) continue;
					if (nowActive) Awaken(c);
					else if (c is MonoBehaviour && ((MonoBehaviour)c).awoken && ((MonoBehaviour)c).enabled) Call(c, "OnDisable", null);
				}
		}

		static void Collect(Transform t, List<Transform> into)
		{
			if (t.destroyed || !t.gameObject.activeSelf) return;
			into.Add(t);
			foreach (Transform c in t.children.ToList()) Collect(c, into);
		}

		/// <summary>Calls a method by name: private and inherited ones too, without parameters when it takes none.</summary>
		internal static bool Call(Component target, string method, object arg)
		{
			MethodInfo[] found = Methods(target.GetType(), method);
			if (found.Length == 0) return false;
			MethodInfo m = found.FirstOrDefault(x => x.GetParameters().Length == 1 && (arg == null ? !x.GetParameters()[0].ParameterType.IsValueType : x.GetParameters()[0].ParameterType.IsInstanceOfType(arg)))
				?? found.FirstOrDefault(x => x.GetParameters().Length == 0);
			if (m == null) return false;
			try
			{
				m.Invoke(target, m.GetParameters().Length == 0 ? null : new object[] { arg });
			}
			catch (TargetInvocationException e)
			{
				exceptions.Add(e.InnerException);
				Debug.LogException(e.InnerException);
			}
			return true;
		}

		static MethodInfo[] Methods(Type type, string name)
		{
			Dictionary<string, MethodInfo[]> byName;
			if (!methodCache.TryGetValue(type, out byName)) methodCache[type] = byName = new Dictionary<string, MethodInfo[]>();
			MethodInfo[] found;
			if (!byName.TryGetValue(name, out found))
			{
				List<MethodInfo> list = new List<MethodInfo>();
				for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsAbstract && !list.Any(x => x.GetBaseDefinition() == m.GetBaseDefinition()))
							list.Add(m);
				byName[name] = found = list.ToArray();
			}
			return found;
		}

		internal static IEnumerable<Object> FindObjects(Type type)
		{
			foreach (GameObject go in objects.ToArray())
			{
				if (go.destroyed || !go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) yield return go;
				foreach (Component c in go.components.ToArray())
					if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
			}
		}

		internal static void LoadLevel(string name)
		{
			if (!HasScene(name)) throw new UnityException("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
			if (inFrame) pendingLevel = name;
			else DoLoadLevel(name);
		}

		static void DoLoadLevel(string name)
		{
			foreach (GameObject go in objects.ToList())
				if (!go.destroyed && go.transform.parent == null && !go.dontDestroyOnLoad) DestroyNow(go);
			pendingDestroys.RemoveAll(p => !p.Key);
			Application.loadedLevelName = name;
			Application.loadedLevel = scenes.Keys.ToList().IndexOf(name);
			Time.timeSinceLevelLoadStart = Time.time;
			HashSet<GameObject> before = new HashSet<GameObject>(objects);
			loading = true;
			try { scenes[name](); }
			finally { loading = false; }
			// The scene's components wake in the project's script execution order (then scene order).
			List<Transform> woken = new List<Transform>();
			foreach (GameObject go in objects.ToList())
				if (!before.Contains(go) && go.transform.parent == null && go.activeInHierarchy) Collect(go.transform, woken);
			foreach (Component c in woken.SelectMany(t => t.gameObject.components.ToArray()).OrderBy(c => ProjectSettings.ExecutionOrder(c.GetType())).ToList())
				if (!c.destroyed) Awaken(c);
			foreach (MonoBehaviour mb in LiveBehaviours()) Call(mb, "OnLevelWasLoaded", Application.loadedLevel);
		}

		/// <summary>Object.Instantiate: copies the hierarchy and its components; references into the copy point into it.</summary>
		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			GameObject srcGo = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			bool wasBuilding = building;
			building = true;
			GameObject copy;
			try
			{
				copy = CloneTree(srcGo, null, map);
				foreach (KeyValuePair<object, object> pair in map.ToList())
					if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, pair.Key.GetType(), map);
			}
			finally { building = wasBuilding; }
			copy.name = srcGo.name + "(Clone)";
			if (position.HasValue) copy.transform.position = position.Value;
			if (rotation.HasValue) copy.transform.rotation = rotation.Value;
			if (copy.activeInHierarchy && !building) ActivationChanged(copy, true);
			return original is GameObject ? copy : (Object)map[original];
		}

		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<object, object> map)
		{
			GameObject go = new GameObject(src.name);
			go.activeSelfFlag = src.activeSelfFlag;
			go.layer = src.layer;
			go.tag = src.tag;
			map[src] = go;
			map[src.transform] = go.transform;
			if (parent != null) go.transform.SetParent(parent, false);
			go.transform.localPosition = src.transform.localPosition;
			go.transform.localRotation = src.transform.localRotation;
			go.transform.localScale = src.transform.localScale;
			foreach (Component c in src.components)
			{
				if (c is Transform || c.destroyed) continue;
				Component nc = go.AddComponent(c.GetType());
				if (c is Behaviour) ((Behaviour)nc).enabledFlag = ((Behaviour)c).enabledFlag;
				map[c] = nc;
			}
			foreach (Transform child in src.transform.children.ToList()) CloneTree(child.gameObject, go.transform, map);
			return go;
		}

		static readonly HashSet<Type> coreTypes = new HashSet<Type> { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform), typeof(GameObject) };

		static void CopyFields(object src, object dst, Type type, Dictionary<object, object> map)
		{
			for (Type t = type; t != null && !coreTypes.Contains(t) && t != typeof(object); t = t.BaseType)
			{
				bool stub = t.Assembly == typeof(Engine).Assembly;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsNotSerialized) continue;
					if (!stub && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
					if (!stub && !Serializable(f.FieldType)) continue;
					f.SetValue(dst, CopyValue(f.GetValue(src), map));
				}
			}
		}

		static bool Serializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return Serializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
			if (t.IsValueType) return t.Namespace == "UnityEngine" || t.IsSerializable;
			return t.IsSerializable && !t.IsGenericType && !typeof(Delegate).IsAssignableFrom(t);
		}

		static object CopyValue(object v, Dictionary<object, object> map)
		{
			if (v == null) return null;
			object mapped;
			if (v is Object) return map.TryGetValue(v, out mapped) ? mapped : v;
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string || t.IsValueType) return v;
			if (v is Array)
			{
				Array a = (Array)v, c = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) c.SetValue(CopyValue(a.GetValue(i), map), i);
				return c;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				System.Collections.IList l = (System.Collections.IList)Activator.CreateInstance(t);
				foreach (object o in (System.Collections.IList)v) l.Add(CopyValue(o, map));
				return l;
			}
			if (t.IsSerializable && t.GetConstructor(Type.EmptyTypes) != null)
			{
				object c = Activator.CreateInstance(t);
				CopyFields(v, c, t, map);
				return c;
			}
			return v;
		}
	}
}
