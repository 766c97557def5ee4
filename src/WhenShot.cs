/*
 * Base for reactions to being shot. WasShot asks TakeHit whether a shot counts, then calls
 * HandleBeingShotBy if it does and HandleBeingShotAtBy if not; both are empty here for subclasses.
 * Accepted ammo is any non-Bubble type, or only the types in requiredAmmoTypes when that list is
 * set. With hitpointPoolPerType set, a listed type must build up enough intensity before it
 * counts. Absorbed totals reset on Start and on each pool spawn.
 */
using UnityEngine;

public class WhenShot : MonoBehaviour {

	public BulletManager.AmmoType[] requiredAmmoTypes;
	public float[] hitpointPoolPerType;
	private float[] absorbedHitsPerType;

	// Functions //

	public virtual void OnSpawned()
	{
		ClearAbsorbedHits();
	}

	public virtual void OnDespawned()
	{
	}

	public virtual void Start()
	{
		ClearAbsorbedHits();
	}

	public void WasShot(GameObject shooterObj, Vector3 shotVelocity, BulletManager.AmmoType shotAmmoType, float shotAmmoIntensity)
	{
		if (TakeHit(shotAmmoType, shotAmmoIntensity))
		{
			HandleBeingShotBy(shooterObj, shotVelocity, shotAmmoType, shotAmmoIntensity);
		}
		else
		{
			HandleBeingShotAtBy(shooterObj, shotAmmoType, shotAmmoIntensity);
		}
	}

	protected virtual void HandleBeingShotBy(GameObject shooterObj, Vector3 shotVelocity, BulletManager.AmmoType shotByAmmoType, float shotAmmoIntensity)
	{
	}
	
	protected virtual void HandleBeingShotAtBy(GameObject shooterObj, BulletManager.AmmoType shotByAmmoType, float shotAmmoIntensity)
	{
	}

	public virtual bool AmmoTypeHits(BulletManager.AmmoType incomingAmmoType)
	{
		// If no required ammo types are defined, hit only with Non-Bubble incoming ammo.
		if (requiredAmmoTypes == null || requiredAmmoTypes.Length == 0)
		{
			if (incomingAmmoType == BulletManager.AmmoType.Bubble)
			{
				return false;
			}

			return true;
		}
		
		// Check if incoming ammo type is an accepted type.
		for (int i = 0; i < requiredAmmoTypes.Length; i++)
		{
			if (incomingAmmoType == requiredAmmoTypes[i])
			{
				return true;
			}
		}

		return false;
	}

	private void ClearAbsorbedHits()
	{
		if (hitpointPoolPerType == null || hitpointPoolPerType.Length == 0)
		{
			return;
		}

		// The absorbed array is reallocated only when its length stops matching the pool array;
		// otherwise it is reused and zeroed.
		if (absorbedHitsPerType == null || absorbedHitsPerType.Length != hitpointPoolPerType.Length)
		{
			absorbedHitsPerType = new float[hitpointPoolPerType.Length];
		}

		for (int i = 0; i < absorbedHitsPerType.Length; i++)
		{
			absorbedHitsPerType[i] = 0.0f;
		}
	}

	protected virtual bool TakeHit(BulletManager.AmmoType ammoType, float ammoIntensity)
	{
		if (!AmmoTypeHits(ammoType))
		{
			return false;
		}

		// No hit pool or absorbed hits defined, then single-shot hit.
		if (absorbedHitsPerType == null || absorbedHitsPerType.Length == 0)
		{
			return true;
		}

		// Add to absorbed hits.
		for (int i = 0; i < requiredAmmoTypes.Length; i++)
		{
			if (requiredAmmoTypes[i] == ammoType)
			{
				if (i >= absorbedHitsPerType.Length)
				{
					return true;
				}
				absorbedHitsPerType[i] += ammoIntensity;

				// Check if the hitpoint pool is full.
				if (absorbedHitsPerType[i] >= hitpointPoolPerType[i])
				{
					return true;
				}
			}
		}

		return false;
	}
}
