// Replacement for the PathologicalGames PoolManager plug-in: a SpawnPool that spawns instances of its prefabs, reuses despawned ones and despawns finished particle effects.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames {
	public class SpawnPool : MonoBehaviour {
		class Instance {
			public Transform prefab, inst;
			public bool spawned;
			public ParticleSystem effect; // despawned by Update once it stops playing
		}

		string registeredName;
		string nameValue;
		readonly List<Instance> instances = new List<Instance>();

		/// <summary>The prefabs the host registered with AddPrefab, by name.</summary>
		public readonly PrefabsDict prefabs = new PrefabsDict();

		/// <summary>The name in PoolManager.Pools; the game object's name unless the host sets one (setting it moves the entry).</summary>
		public string poolName {
			get { return string.IsNullOrEmpty(nameValue) ? gameObject.name : nameValue; }
			set {
				nameValue = value;
				if (registeredName != null) Register();
			}
		}

		void Awake() { Register(); }

		void OnDestroy() {
			PoolManager.Pools.Remove(registeredName, this);
			registeredName = null;
		}

		void Register() {
			PoolManager.Pools.Remove(registeredName, this);
			registeredName = poolName;
			PoolManager.Pools.Add(registeredName, this);
		}

		/// <summary>Host: registers prefab under its name; it is made inactive and kept under the pool.
		/// Build it inactive (SetActive(false) before AddComponent) so its scripts never wake.</summary>
		public void AddPrefab(GameObject prefab) {
			prefab.SetActive(false);
			prefab.transform.SetParent(transform, false);
			prefabs.Add(prefab.transform);
		}

		/// <summary>Spawns the prefab named prefabName at the origin; null (with a warning) for an unknown name.</summary>
		public Transform Spawn(string prefabName) { return Spawn(prefabName, Vector3.zero, Quaternion.identity); }

		public Transform Spawn(string prefabName, Vector3 pos, Quaternion rot) {
			Transform prefab = prefabs[prefabName];
			if (prefab == null) {
				Debug.LogWarning("SpawnPool " + poolName + ": no prefab named '" + prefabName + "'");
				return null;
			}
			return Spawn(prefab, pos, rot);
		}

		public Transform Spawn(Transform prefab) { return Spawn(prefab, Vector3.zero, Quaternion.identity); }

		public Transform Spawn(Transform prefab, Vector3 pos, Quaternion rot) {
			Instance entry = Place(prefab, transform, true, pos, rot);
			return entry == null ? null : Activate(entry);
		}

		/// <summary>Spawns under parent at its local origin.</summary>
		public Transform Spawn(Transform prefab, Transform parent) {
			Instance entry = Place(prefab, parent, false, Vector3.zero, Quaternion.identity);
			return entry == null ? null : Activate(entry);
		}

		/// <summary>Spawns and plays a particle effect; the pool despawns it when it has finished.</summary>
		public ParticleSystem Spawn(ParticleSystem prefab, Vector3 pos, Quaternion rot) {
			if (prefab == null) return null;
			Instance entry = Place(prefab.transform, transform, true, pos, rot);
			if (entry == null) return null;
			entry.effect = entry.inst.GetComponent<ParticleSystem>();
			Activate(entry);
			return entry.effect;
		}

		/// <summary>Sends OnDespawned, deactivates the instance and puts it back under the pool for reuse.</summary>
		public void Despawn(Transform instance) {
			Instance entry = Find(instance);
			if (entry == null || !entry.spawned) {
				Debug.LogWarning("SpawnPool " + poolName + ": " + (instance == null ? "null" : instance.name) + " is not a spawned instance of this pool");
				return;
			}
			entry.spawned = false;
			entry.effect = null;
			instance.BroadcastMessage("OnDespawned", this, SendMessageOptions.DontRequireReceiver);
			instance.gameObject.SetActive(false);
			instance.SetParent(transform, false);
		}

		/// <summary>True while instance is spawned from this pool.</summary>
		public bool IsSpawned(Transform instance) {
			Instance entry = Find(instance);
			return entry != null && entry.spawned;
		}

		void Update() {
			foreach (Instance entry in instances.ToArray())
				if (entry.spawned && entry.effect != null && entry.inst != null && !entry.effect.IsAlive()) Despawn(entry.inst);
		}

		Instance Find(Transform instance) {
			if (instance == null) return null;
			return instances.Find(e => ReferenceEquals(e.inst, instance));
		}

		/// <summary>Takes a despawned instance of prefab (or clones a new, inactive one) and places it, still inactive.</summary>
		Instance Place(Transform prefab, Transform parent, bool world, Vector3 pos, Quaternion rot) {
			if (prefab == null) return null;
			instances.RemoveAll(e => e.inst == null);
			Instance entry = instances.Find(e => ReferenceEquals(e.prefab, prefab) && !e.spawned);
			if (entry == null) {
				int count = instances.FindAll(e => ReferenceEquals(e.prefab, prefab)).Count;
				GameObject copy = (GameObject)Object.Instantiate(prefab.gameObject, pos, rot);
				copy.name = prefab.name + (count + 1).ToString("000");
				entry = new Instance { prefab = prefab, inst = copy.transform };
				instances.Add(entry);
			}
			entry.spawned = true;
			entry.effect = null;
			entry.inst.SetParent(parent != null ? parent : transform, false);
			if (world) {
				entry.inst.position = pos;
				entry.inst.rotation = rot;
			} else {
				entry.inst.localPosition = pos;
				entry.inst.localRotation = rot;
			}
			return entry;
		}

		/// <summary>Activates the placed instance, plays its effect if it is one, then sends OnSpawned.</summary>
		Transform Activate(Instance entry) {
			entry.inst.gameObject.SetActive(true);
			if (entry.effect != null) entry.effect.Play();
			entry.inst.BroadcastMessage("OnSpawned", this, SendMessageOptions.DontRequireReceiver);
			return entry.inst;
		}
	}
}
