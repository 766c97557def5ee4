// Replacement for the PathologicalGames PoolManager plug-in: the registry of spawn pools by name and the name-to-prefab table of a pool.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames {
	public static class PoolManager {
		/// <summary>Every live SpawnPool under its poolName; pools add themselves in Awake and leave in OnDestroy.</summary>
		public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();

		static PoolManager() {
			// Engine.Reset drops every object without OnDestroy, so the registry is emptied with it.
			Engine.resetHooks += Pools.Clear;
		}
	}

	/// <summary>The pools by name. A destroyed pool counts as absent.</summary>
	public class SpawnPoolsDict {
		readonly Dictionary<string, SpawnPool> pools = new Dictionary<string, SpawnPool>();

		public bool TryGetValue(string poolName, out SpawnPool pool) {
			pool = this[poolName];
			return pool != null;
		}

		/// <summary>The pool named poolName, or null.</summary>
		public SpawnPool this[string poolName] {
			get {
				SpawnPool pool;
				if (poolName == null || !pools.TryGetValue(poolName, out pool)) return null;
				if (pool == null) { pools.Remove(poolName); return null; }
				return pool;
			}
		}

		internal void Add(string poolName, SpawnPool pool) { pools[poolName] = pool; }

		internal void Remove(string poolName, SpawnPool pool) {
			SpawnPool found;
			if (poolName != null && pools.TryGetValue(poolName, out found) && ReferenceEquals(found, pool)) pools.Remove(poolName);
		}

		internal void Clear() { pools.Clear(); }
	}

	/// <summary>A pool's prefabs by name. An unknown name gives null.</summary>
	public class PrefabsDict {
		readonly Dictionary<string, Transform> prefabs = new Dictionary<string, Transform>();

		public Transform this[string prefabName] {
			get {
				Transform prefab;
				if (prefabName == null || !prefabs.TryGetValue(prefabName, out prefab) || prefab == null) return null;
				return prefab;
			}
		}

		public bool ContainsKey(string prefabName) { return this[prefabName] != null; }

		internal void Add(Transform prefab) { prefabs[prefab.name] = prefab; }
	}
}
