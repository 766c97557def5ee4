/*
 * Turns ammo types into pooled bullets, particle effects, impact sounds and UI icons, and records
 * which ammo types are unlocked as persisted global flags. Every public entry point is static and
 * goes through the singleton set in Awake, returning null or doing nothing when there is no
 * instance. Start turns the inspector-set prefab and effect names into cached arrays indexed by
 * AmmoType, so spawn calls made before Start return null. Firing and trigger release go to the
 * BulletHandler in the ammo type's slot.
 */
using UnityEngine;

public class BulletManager : MonoBehaviour {
	
	// Types of ammunition
	public enum AmmoType : int {
		/// <summary>
		/// Values run Thud 1 through Catnip 7, FiredTypes 8, FiredThud 9 through FiredCatnip 15,
		/// then Empty 16, Acid 17, Explosive 18 and NumTypes 19; each fired type sits 8 above its
		/// unfired one, e.g. Grapple 3 and FiredGrapple 11.
		/// </summary>
		UnfiredTypes = 0,
		Thud,
		Knockback, Grapple, Gum, Bubble, Torch, Catnip,
		FiredTypes,
		FiredThud,
		FiredKnockback, FiredGrapple, FiredGum, FiredBubble, FiredTorch, FiredCatnip,
		Empty, Acid, Explosive,
		NumTypes
	};
	
	// Names for the ammo types; used for unlocking them
	// It's important that the order of the strings is the same as the order of the ammo
	// enumeration types above
	private static readonly string[] AmmoTypeNames = { "Invalid", "Thuds", "Knockbacks",
				"Grapplers", "Gums", "Bubblers", "Torches", "Catnips" };
	
	// Revolver types
	public enum RevolverType : int {
		None = 0, WobblyMK23, NumTypes
	};
	
	/// <summary>
	/// Every per-type array has NumTypes (19) slots and is indexed by casting an AmmoType to int; a
	/// null handler slot makes FireBullet and the UI spawners return null for that type.
	/// </summary>
	public BulletHandler[] BulletHandlers = new BulletHandler[(int)AmmoType.NumTypes];
	
	/// <summary>
	/// Start looks these names up in the Bullets pool; an empty entry leaves that type with no
	/// bullet prefab.
	/// </summary>
	public string[] bulletPrefabNames = new string[(int)AmmoType.NumTypes];
	
	public AudioClip[] bulletImpactSounds = new AudioClip[(int)AmmoType.NumTypes];
	
	/// <summary>
	/// Start looks these names up in the Tool Effects pool and caches each one's ParticleSystem in
	/// the matching private array below.
	/// </summary>
	public string[] ricochetEffects = new string[(int)AmmoType.NumTypes];
	public string[] exhaustEffects = new string[(int)AmmoType.NumTypes];
	
	/// <summary>
	/// Filled only in Start and only when the matching pool exists, so a non-null entry also means
	/// the pool it spawns from is set.
	/// </summary>
	private Transform[] bulletPrefabs = new Transform[(int)AmmoType.NumTypes];
	private ParticleSystem[] ricochetEffectPrefabs = new ParticleSystem[(int)AmmoType.NumTypes];
	private ParticleSystem[] exhaustEffectPrefabs = new ParticleSystem[(int)AmmoType.NumTypes];
	
	private const string bulletsPoolName = "Bullets";
	
	private PathologicalGames.SpawnPool bulletsPool = null;
	
	private const string genericLightsPoolName = "Generic Lights";
	
	private const string shotFlashEffect = "Flash Point";
	
	private PathologicalGames.SpawnPool genericLightsPool = null;
	
	private const string impactEffectsPoolName = "Tool Effects";
	
	private const string ricochetEffect = "Gunshot Ricochet Effect";
	
	private const string gunshotExhaustEffect = "Gunshot Exhaust Effect";
	
	private const string knockbackExhaustEffect = "Knockback Exhaust Effect";
	
	private PathologicalGames.SpawnPool impactEffectsPool = null;
	/// <summary>
	/// Non-null only when the Generic Lights pool was found, which lets SpawnMuzzleFlash use that
	/// pool without checking it.
	/// </summary>
	private Transform shotFlashEffectPrefab = null;
	
	/// <summary>
	/// Set by the first instance to run Awake.
	/// </summary>
	private static BulletManager singleton = null;
	
	// The knockback gun's range
	public static float KnockbackRange = 10.0f;
	
	// The knockback gun's check distance in front of the player
	public static float InitialBackcheckDistance = 2.0f;
	
	// The knockback gun's forward check distance when it hits something it shouldn't
	public static float SafetyCheckRadius = 0.25f;
	
	// Default colors for different ammo types
	public static Color StandardAmmoTrailColor = new Color(1.0f, 1.0f, 1.0f, 0.7f);
	
	
	// Get the name for a given ammo type. Should be valid for the first FiredTypes entries.
	public static string GetAmmoTypeName(AmmoType ammoType){
		// Only indices below 8 have names, so FiredTypes and above give "Invalid"; e.g. Grapple
		// (3) gives "Grapplers".
		int iAmmoType = (int)ammoType;
		if (iAmmoType >= AmmoTypeNames.Length)
			return "Invalid";

		return AmmoTypeNames[(int)ammoType];
	}
	
	// Whether the player has unlocked this ammo type
	public static bool IsAmmoTypeUnlocked(AmmoType ammoType){
		int iAmmoType = (int)ammoType;
		if (iAmmoType >= AmmoTypeNames.Length) {
			return false;
		}

		// The flag key is "Unlocked" plus the name, e.g. "UnlockedGrapplers"; only a stored 1, as
		// UnlockAmmoType writes, counts as unlocked.
		if (PersistenceManager.GetGlobalFlag("Unlocked" + AmmoTypeNames[(int)ammoType]) == 1) {
			return true;
		}

		return false;
	}

	// Unlocks the ammo type
	public static void UnlockAmmoType(AmmoType ammoType){
		int iAmmoType = (int)ammoType;
		// Fired and special types have no name entry, so nothing is persisted for them.
		if (iAmmoType >= AmmoTypeNames.Length) {
			return;
		}
		
		PersistenceManager.SetGlobalFlag("Unlocked" + AmmoTypeNames[(int)ammoType], 1);
		// Plot progress is sent on every call, even for a type that is already unlocked.
		PersistenceManager.SetMainPlotProgress(ammoType);

		// Send out ammo discovered clues
		if (ammoType == BulletManager.AmmoType.Thud) {
			SteamStatsAndAchievements.AwardAchievement(SteamStatsAndAchievements.AchievementName.ThudsFound);
			ClueManager.FindClue("wobblymk23");
		} else if (ammoType == BulletManager.AmmoType.Bubble) {
			SteamStatsAndAchievements.AwardAchievement(SteamStatsAndAchievements.AchievementName.BubblesFound);
			ClueManager.FindClue("bubblerounds");
		} else if (ammoType == BulletManager.AmmoType.Grapple) {
			SteamStatsAndAchievements.AwardAchievement(SteamStatsAndAchievements.AchievementName.GrapplesFound);
			ClueManager.FindClue("grapplerounds");
		} else if (ammoType == BulletManager.AmmoType.Torch) {
			SteamStatsAndAchievements.AwardAchievement(SteamStatsAndAchievements.AchievementName.TorchesFound);
			ClueManager.FindClue("torchrounds");
		} else if (ammoType == BulletManager.AmmoType.Knockback) {
			SteamStatsAndAchievements.AwardAchievement(SteamStatsAndAchievements.AchievementName.KnockbacksFound);
			ClueManager.FindClue("knockbackrounds");
		} else if (ammoType == BulletManager.AmmoType.Gum) {
			SteamStatsAndAchievements.AwardAchievement(SteamStatsAndAchievements.AchievementName.GumsFound);
			ClueManager.FindClue("gumrounds");
		}
	}
	
	void Awake(){
		// A later manager destroys its own GameObject, so only the first instance's inspector
		// arrays are ever used.
		if ((singleton != null) && (singleton != this)) {
			DebugConsole.LogWarning("Warning: Duplicate singleton manager found");
			Destroy(gameObject);
			return;
		}
		singleton = this;
	}

	// Use this for initialization
	private void Start () {
		
		// If the pool is missing, TryGetValue leaves bulletsPool null and every bullet prefab slot
		// stays null.
		PathologicalGames.PoolManager.Pools.TryGetValue(bulletsPoolName, out bulletsPool);
		if (bulletsPool != null) {
			for (int i = 0; i < bulletPrefabNames.Length; i++) {
				 if (!string.IsNullOrEmpty(bulletPrefabNames[i])) {
					bulletPrefabs[i] = bulletsPool.prefabs[bulletPrefabNames[i]];
				}
			}
		}
		
		PathologicalGames.PoolManager.Pools.TryGetValue(impactEffectsPoolName, out impactEffectsPool);
		if (impactEffectsPool != null) {
			for (int i = 0; i < ricochetEffects.Length; i++) {
				 if (!string.IsNullOrEmpty(ricochetEffects[i])) {
					Transform prefab = impactEffectsPool.prefabs[ricochetEffects[i]];
					if (prefab != null) {
						// Only the ParticleSystem component is cached, and the pool is later asked
						// to spawn by that component.
						ricochetEffectPrefabs[i] = prefab.gameObject.GetComponent<ParticleSystem>();
					}
				}
			}
			for (int i = 0; i < exhaustEffects.Length; i++) {
				 if (!string.IsNullOrEmpty(exhaustEffects[i])) {
					Transform prefab = impactEffectsPool.prefabs[exhaustEffects[i]];
					if (prefab != null) {
						exhaustEffectPrefabs[i] = prefab.gameObject.GetComponent<ParticleSystem>();
					}
				}
			}
		}
		
		PathologicalGames.PoolManager.Pools.TryGetValue(genericLightsPoolName, out genericLightsPool);
		if (genericLightsPool != null) {
			// Without this pool the flash prefab stays null and SpawnMuzzleFlash returns null.
			shotFlashEffectPrefab = genericLightsPool.prefabs[shotFlashEffect];
		}
	}
	
	/// <summary>
	/// Spawns from the UI pool by the prefab name the type's handler gives. Returns null when there
	/// is no manager, no handler or an empty name; hand the result back through DespawnAmmoForUI.
	/// </summary>
	public static GameObject SpawnAmmoForUI(AmmoType ammoType) {
		
		if (singleton == null) {
			return null;
		}
		
		if (singleton.BulletHandlers[(int)ammoType] != null) {
			string ammoPrefabName = singleton.BulletHandlers[(int)ammoType].AmmoForUIPrefabName;
			if (!string.IsNullOrEmpty(ammoPrefabName)) {
				return GUIManager.SpawnPoolUI.Spawn(ammoPrefabName).gameObject;
			}
		}
		
		return null;
	}
	
	public static void DespawnAmmoForUI(GameObject objToDespawn) {
		if (objToDespawn == null) {
			return;
		}
		GUIManager.SpawnPoolUI.Despawn(objToDespawn.transform);
	}
	
	public static GameObject SpawnAmmoBoxForUI(AmmoType ammoType) {
		
		if (singleton == null) {
			return null;
		}
		
		if (singleton.BulletHandlers[(int)ammoType] != null) {
			string ammoBoxPrefabName = singleton.BulletHandlers[(int)ammoType].AmmoBoxForUIPrefabName;
			if (!string.IsNullOrEmpty(ammoBoxPrefabName)) {
				return GUIManager.SpawnPoolUI.Spawn(ammoBoxPrefabName).gameObject;
			}
		}
		
		return null;
	}
	
	public static void DespawnAmmoBoxForUI(GameObject objToDespawn) {
		if (objToDespawn == null) {
			return;
		}
		GUIManager.SpawnPoolUI.Despawn(objToDespawn.transform);
	}
	
	/// <summary>
	/// The handler in the type's slot decides what the shot produces; returns null when there is no
	/// manager or no handler.
	/// </summary>
	public static GameObject FireBullet(AmmoType ammoType, float ammoIntensity, GameObject shooterObj,
			GameObject gunObj, Vector3 shotPos, Vector3 shotVec) {
		
		if (singleton == null) {
			return null;
		}
		
		if (singleton.BulletHandlers[(int)ammoType] != null) {
			return singleton.BulletHandlers[(int)ammoType].FireBullet(ammoType, ammoIntensity,
				shooterObj, gunObj, shotPos, shotVec);
		}
		
		return null;
	}
	
	public static void TriggerReleased(AmmoType ammoType, GameObject shooterObj, GameObject gunObj,
			Vector3 shotPos, Vector3 shotVec) {
		if (singleton == null) {
			return;
		}
		
		if (singleton.BulletHandlers[(int)ammoType] != null) {
			singleton.BulletHandlers[(int)ammoType].TriggerReleased(ammoType, shooterObj, gunObj,
				shotPos, shotVec);
		}
	}

	/// <summary>
	/// The spawned bullet's BaseBulletAI, if it has one, gets the shooter and base intensity
	/// straight after spawning.
	/// </summary>
	public static GameObject SpawnBullet(AmmoType ammoType, float ammoIntensity, GameObject shooterObj,
			Vector3 bulletPos, Quaternion bulletRot) {

		if (singleton == null) {
			return null;
		}
		if (singleton.bulletPrefabs[(int)ammoType] != null) {
			Transform bullet = singleton.bulletsPool.Spawn(singleton.bulletPrefabs[(int)ammoType],
				bulletPos, bulletRot);
			GameObject bulletObj = bullet.gameObject;
			BaseBulletAI ai = bulletObj.GetComponent<BaseBulletAI>();
			if (ai != null) {
				ai.ShooterObj = shooterObj;
				ai.SetBaseAmmoIntensity(ammoIntensity);
			}
			return bulletObj;
		}
		
		return null;
	}
	
	public static ParticleSystem SpawnRicochetEffect(AmmoType ammoType, Vector3 effectPos, Quaternion effectRot) {

		if (singleton == null) {
			return null;
		}
		if (singleton.ricochetEffectPrefabs[(int)ammoType] != null) {
			ParticleSystem effect = singleton.impactEffectsPool.Spawn(singleton.ricochetEffectPrefabs[(int)ammoType],
				effectPos, effectRot);
			return effect;
		}
		
		return null;
	}
	
	public static GameObject SpawnMuzzleFlash(Vector3 shotPos, Vector3 shotDir) {

		if (singleton == null) {
			return null;
		}
		if (singleton.shotFlashEffectPrefab != null) {
			// LookRotation(-shotDir) turns the flash back against the shot, while the exhaust in
			// SpawnMuzzleExhaust faces along it.
			Quaternion shotRot = Quaternion.LookRotation(-shotDir);
			Transform trans = singleton.genericLightsPool.Spawn(singleton.shotFlashEffectPrefab,
				shotPos, shotRot);
			return trans.gameObject;
		}
		
		return null;
	}
	
	public static ParticleSystem SpawnMuzzleExhaust(AmmoType ammoType, Vector3 shotPos, Vector3 shotDir) {

		if (singleton == null) {
			return null;
		}
		if (singleton.exhaustEffectPrefabs[(int)ammoType] != null) {
			Quaternion shotRot = Quaternion.LookRotation(shotDir);

			ParticleSystem exhaust = singleton.impactEffectsPool.Spawn(singleton.exhaustEffectPrefabs[(int)ammoType],
				shotPos, shotRot);
			return exhaust;
		}
		
		return null;
	}
	
	/// <summary>
	/// Plays at soundPos with fixed modulation arguments; a type with no clip plays nothing.
	/// </summary>
	public static void PlayImpactSound(AmmoType ammoType, Vector3 soundPos) {
		if (singleton == null) {
			return;
		}
		if (singleton.bulletImpactSounds[(int)ammoType] != null) {
			AudioSourceEx.PlayClipAtPointModulated(singleton.bulletImpactSounds[(int)ammoType],
				soundPos, 0.95f, 1.0f, 0.95f, 1.0f, 10.0f, 500.0f, false);
		}
	}
}
