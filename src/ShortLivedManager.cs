/*
 * Spawns and despawns pooled short-lived objects (bits, health flowers and temporary teleport
 * targets) through the spawn pool named Short Lived. Each static call first checks that a
 * singleton has awoken, then InitializePrefabs looks up the pool and its three prefabs again by
 * name. If either check fails, the call returns null or does nothing.
 */
using UnityEngine;
using PathologicalGames;

public class ShortLivedManager : MonoBehaviour {
	private const string SpawnPoolName = "Short Lived";
	private const string BitPrefabName = "Bit";
	private const string HealthFlowerPrefabName = "Health Flower";
	private const string TemporaryTeleportTargetName = "Temporary Teleport Target";
	private static SpawnPool spawnPool;
	private static Transform bitPrefab;
	private static Transform healthFlowerPrefab;
	private static Transform temporaryTeleportTargetPrefab;

	// Singleton reference
	private static ShortLivedManager singleton = null;

	void Awake () {
		if(singleton != null && singleton != this) {
			DebugConsole.LogWarning("Warning: Duplicate singleton manager found: " + gameObject.name);
			Destroy(this.gameObject);
			return;
		} else {
			singleton = this;
		}
	}

	/// <summary>
	/// Runs again on every spawn or despawn, refreshing the static fields. It returns false at the
	/// first lookup that comes back null, so a missing teleport target prefab also blocks spawning
	/// bits and flowers.
	/// </summary>
	private static bool InitializePrefabs() {
		// Initialize prefabs
		PathologicalGames.PoolManager.Pools.TryGetValue(SpawnPoolName, out spawnPool);
		if(spawnPool == null) {
			return false;
		}
		bitPrefab = spawnPool.prefabs[BitPrefabName];
		if(bitPrefab == null) {
			return false;
		}
		healthFlowerPrefab = spawnPool.prefabs[HealthFlowerPrefabName];
		if(healthFlowerPrefab == null) {
			return false;
		}
		temporaryTeleportTargetPrefab = spawnPool.prefabs[TemporaryTeleportTargetName];
		if(temporaryTeleportTargetPrefab == null) {
			return false;
		}
		return true;
	}

	public static void DespawnShortLived(GameObject shortLivedObj) {
		if(singleton == null) {
			return;
		}
		// Initialize prefabs
		if(!InitializePrefabs()) {
			return;
		}
		// The object goes back to the pool through its transform, the same handle Spawn returns.
		spawnPool.Despawn(shortLivedObj.transform);
	}

	public static GameObject SpawnBit() {
		if(singleton == null) {
			return null;
		}

		// Initialize prefabs
		if(!InitializePrefabs()) {
			return null;
		}
	
		Transform spawnedObj = spawnPool.Spawn(bitPrefab);
		return spawnedObj.gameObject;
	}

	public static GameObject SpawnHealthFlower() {
		if(singleton == null) {
			return null;
		}

		// Initialize prefabs
		if(!InitializePrefabs()) {
			return null;
		}
	
		Transform spawnedObj = spawnPool.Spawn(healthFlowerPrefab);
		return spawnedObj.gameObject;
	}
	
	/// <summary>
	/// Places the spawned target at pos and rot. When prevTarget is given, the new target is linked
	/// after it, so successive calls can build a chain through nextTarget.
	/// </summary>
	public static TeleportTarget SpawnTemporaryTeleportTarget(Vector3 pos, Quaternion rot, TeleportTarget.TeleportType type, float time = 1.0f, TeleportTarget prevTarget = null, float jumpStrength = 1.0f, string uniqueType = null) {
		if(singleton == null) {
			return null;
		}

		// Initialize prefabs
		if(!InitializePrefabs()) {
			return null;
		}

		Transform spawnedObj = spawnPool.Spawn(temporaryTeleportTargetPrefab);
		if(spawnedObj != null) {
			TemporaryTeleportTarget tempTarget = spawnedObj.gameObject.GetComponent<TemporaryTeleportTarget>();
			if(tempTarget != null) {
				tempTarget.gameObject.transform.position = pos;
				tempTarget.gameObject.transform.rotation = rot;
				tempTarget.teleportType = type;
				tempTarget.teleportTime = time;
				// A time below ConstantsManager.fMin is replaced with 1.0, which matches the
				// parameter's default.
				if(tempTarget.teleportTime < ConstantsManager.fMin) {
					DebugConsole.LogWarning("Warning: attempt was made to create a temporary teleport with a zero time... this system can't do that! It's unsafe!");
					tempTarget.teleportTime = 1.0f;
				}
				// Cleared so the new target ends the chain until a later call passes it as
				// prevTarget.
				tempTarget.nextTarget = null;
				tempTarget.jumpStrength = jumpStrength;
				tempTarget.uniqueTeleportType = uniqueType;
				if(prevTarget != null) {
					prevTarget.nextTarget = tempTarget;
				}
				return tempTarget;
			}
		}
		// Also reached when the spawned object has no TemporaryTeleportTarget component.
		return null;
	}
}
