using UnityEngine;
using System.Collections.Generic;
using PathologicalGames;

/// <summary>
/// Base projectile. Each physics step it moves by its velocity plus any region push, sweeps the
/// path from its previous position for hits, and despawns after TimeToDespawn seconds of
/// world-scaled time.
/// </summary>
public class BaseBulletAI : MonoBehaviour {

	public float BulletSpeed = 70.0f;
	public float TimeToDespawn = 5.0f;
	public string spawnPoolName;
	
	protected float baseAmmoIntensity = 1.0f;

	private SpawnPool spawnPool;
	
	protected Vector3 bulletVelocity;
	
	protected float curLifetime;
	protected Vector3 lastPos;

	private bool bulletFirstFrame;

	public GameObject ShooterObj;

	protected bool shouldCheckCollisions;
	protected bool ignoreMoveSpeedRegions;
	
	public GameObject bulletMesh;
	public MoveSpeedAffectingRegionListener moveSpeedRegions;

	public virtual BulletManager.AmmoType OurAmmoType {
		get { return BulletManager.AmmoType.Empty; }
	}
	public virtual float OurAmmoIntensity { get { return baseAmmoIntensity; } }

	/// <summary>
	/// Called when taken from the pool. It resets per-shot state so a reused bullet starts fresh.
	/// Velocity follows the current facing, so the rotation must be set before spawning.
	/// </summary>
	public virtual void OnSpawned() {
		curLifetime = 0.0f;
		bulletFirstFrame = true;
		shouldCheckCollisions = true;
		bulletVelocity = gameObject.transform.forward*BulletSpeed;
	}
	public virtual void OnDespawned() {
	}

	// Use this for initialization
	public virtual void Start () {
		shouldCheckCollisions = true;
		// If the name isn't a registered pool, spawnPool stays null and DespawnBullet destroys the
		// object instead.
		if (spawnPoolName != null) {
			PoolManager.Pools.TryGetValue(spawnPoolName,out spawnPool);
		}
	}
	
	// Update is called once per frame
	public virtual void Update () {
		// Lifetime follows the world time scale, so slowed world time also delays despawning.
		float realDeltaTime = Time.deltaTime*ConstantsManager.WorldTimeScale;
		curLifetime += realDeltaTime;
		// A TimeToDespawn of zero turns the timed despawn off.
		if (TimeToDespawn != 0.0f && curLifetime >= TimeToDespawn) {
			DespawnBullet();
		}
	}

	public virtual void FixedUpdate () {
		float realFixedDeltaTime = Time.fixedDeltaTime*ConstantsManager.WorldTimeScale;
		Vector3 newPos = gameObject.transform.position;
		// On the first step the sweep starts InitialBackcheckDistance behind the spawn point, so
		// targets overlapping the muzzle are still caught.
		if (bulletFirstFrame) {
			bulletFirstFrame = false;
			lastPos = gameObject.transform.position - gameObject.transform.forward*BulletManager.InitialBackcheckDistance;
		} else {
			// lastPos is taken before moving, so the sweep covers exactly this step's travel.
			lastPos = newPos;
		}

		Vector3 curVel = bulletVelocity;
		// Region push is added per step and never stored, so it stops as soon as the bullet leaves
		// the region.
		if (!ignoreMoveSpeedRegions && moveSpeedRegions != null) {
			curVel += moveSpeedRegions.GetTotalPushForce();
		}
		newPos += curVel*realFixedDeltaTime;
		gameObject.transform.position = newPos;

		if (shouldCheckCollisions) {
			CheckSweptCollision(realFixedDeltaTime);
		}
	}

	public virtual void SetBaseAmmoIntensity(float newIntensity) {
		baseAmmoIntensity = newIntensity;
	}

	protected virtual void CheckSweptCollision(float deltaTime) {
		// Only the Default and Shooting layers can be hit.
		int layerMask = 0;
		int defaultLayerNum = LayerMask.NameToLayer("Default");
		int shootingLayerNum = LayerMask.NameToLayer("Shooting");
		layerMask |= 1 << defaultLayerNum;
		layerMask |= 1 << shootingLayerNum;

		Vector3 forward = (gameObject.transform.position - lastPos);
		float distance = forward.magnitude;
		forward.Normalize();
		RaycastHit[] hits = Physics.RaycastAll(lastPos, forward, distance, layerMask);
		List<SortableRaycastHit> sortedHits = new List<SortableRaycastHit>();
		foreach (RaycastHit hit in hits) {
			// The bullet's own colliders are skipped.
			if (hit.transform.gameObject != gameObject) {
				sortedHits.Add(new SortableRaycastHit(hit));
			}
		}
		// RaycastAll gives no order, so hits are sorted before the first one that counts is
		// chosen.
		sortedHits.Sort();
		bool hitSomething = false;
		foreach (SortableRaycastHit hit in sortedHits) {
			// Stop at the first impact the handler accepts. Rejected hits, such as the shooter,
			// let the sweep continue.
			if (HandleBulletImpact(hit.hit.collider.transform.gameObject,hit.hit.point)) {
				hitSomething = true;
				break;
			}
		}
		// It should never be the case that we don't hit something in the raycast, since exiting
		// through a wall will put the bullet back through a wall. However, especially in cases of
		// long bullet distances per frame, it appears that we're missing things sometimes. Instead
		// of a real fix, we add this silly failsafe where it spheretests around the bullet and 
		// notes any damageable things it hits. I'm tempted to remove this, but I don't think there's a
		// performance penalty to having it in.
		if (!hitSomething) {
			Collider[] hits2 = Physics.OverlapSphere(gameObject.transform.position,
			BulletManager.SafetyCheckRadius, layerMask);
			foreach (Collider col in hits2) {
				// The bullet's own colliders are skipped here too.
				if (col.transform.gameObject != gameObject && HandleBulletImpact(col.transform.gameObject,gameObject.transform.position)) {
					hitSomething = true;
					break;
				}
			}
		}
	}
	/// <summary>
	/// Returns true when the hit counts. The base rule only rejects colliders whose GunTarget
	/// points back at the shooter.
	/// </summary>
	protected virtual bool HandleBulletImpact(GameObject hitObj, Vector3 hitPos) {
		GunTarget gunTarget = hitObj.GetComponent<GunTarget>();
		if (gunTarget != null && gunTarget.targetObject != null && gunTarget.targetObject == ShooterObj) {
			return false;
		}
		return true;
	}

	public virtual void DespawnBullet() {
		// Bullets that are already despawned or disabled are left alone, so repeated calls do
		// nothing.
		if (!gameObject.activeInHierarchy) {
			return;
		}
		if (spawnPool == null) {
			DebugConsole.LogWarning("Warning: Bullet had no spawn pool, so we're destroying it instead. Was this desired?");
			Destroy(gameObject);
		} else {
			spawnPool.Despawn(transform);
		}
	}
}
