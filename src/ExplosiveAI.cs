/*
 * Detonates by area instead of a traced path. Whenever the base class runs its swept collision
 * check, the bullet gathers colliders on the Default and Shooting layers inside a sphere whose
 * radius scales with ammo intensity. Each object is struck at most once per spawn, and any
 * GunTarget on it is pushed away from the blast centre. The particle effect is restarted on the
 * first Update after spawning, with its speed scaled the same way.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ExplosiveAI : BaseBulletAI
{
	private const float DefaultAmmoIntensity = 0.5f;
	private const float BaseExplosiveRadius = 1.5f;
	private const float BaseExplosiveForce = 60f;

	public ParticleSystem explosiveEffect;

	/// <summary>
	/// Taken from the effect in Start so that intensity scaling always starts from the configured
	/// speed and never compounds.
	/// </summary>
	private float BaseParticleSpeed = 1f;
	private bool explosiveEffectDirty;
	private Dictionary<GameObject, Collider> hitObjects = new Dictionary<GameObject, Collider>();

	//
	// MonoBehaviour Methods
	//

	public override BulletManager.AmmoType OurAmmoType
	{
		get
		{
			return BulletManager.AmmoType.Explosive;
		}
	}

	public override void OnSpawned()
	{
		base.OnSpawned ();

		// Defers restarting the effect to the next Update.
		explosiveEffectDirty = true;
		hitObjects.Clear();
	}

	public override void OnDespawned()
	{
		base.OnDespawned();

		if (explosiveEffect != null)
		{
			// If it's already shot and weird shit wants to replay effect, let's just stop it
			explosiveEffect.Stop();
		}
	}

	public override void Start()
	{
		base.Start();

		if (explosiveEffect != null)
		{
			BaseParticleSpeed = explosiveEffect.startSpeed;
		}
	}

	public override void Update()
	{
		base.Update();

		if (explosiveEffectDirty == true)
		{
			if (explosiveEffect != null)
			{
				// With the default intensity of 0.5 the speed stays at its base value; an
				// intensity of 1 doubles it.
				explosiveEffect.startSpeed = BaseParticleSpeed * OurAmmoIntensity / DefaultAmmoIntensity;
				explosiveEffect.Stop();
				explosiveEffect.Play();
			}

			explosiveEffectDirty = false;
		}
	}

	//
	// BaseBulletAI Overloads
	//

	protected override void CheckSweptCollision(float deltaTime)
	{
		int searchMask = 0;
		int shootingCollLayer = LayerMask.NameToLayer("Default");
		int shootingDmgCollLayer = LayerMask.NameToLayer("Shooting");

		// Masking with 31 keeps the shift amount within the 0 to 31 bits of an int.
		searchMask |= 1 << (shootingCollLayer & 31);
		searchMask |= 1 << (shootingDmgCollLayer & 31);

		// An intensity of 1 gives a radius of 1.5 * 1 / 0.5 = 3 units.
		Collider[] collsInBlastRad = Physics.OverlapSphere(gameObject.transform.position, (BaseExplosiveRadius * OurAmmoIntensity / DefaultAmmoIntensity), searchMask);

		for (int i = 0; i < collsInBlastRad.Length; i++)
		{
			// Ignore self, even though it could just affect itself lol
			if (collsInBlastRad[i].gameObject != gameObject)
			{
				// Objects already in the dictionary are skipped, so an object inside the sphere is
				// not hit again on later checks. The dictionary is cleared on spawn.
				if (!hitObjects.ContainsKey(collsInBlastRad[i].gameObject))
				{
					HandleBulletImpact(collsInBlastRad[i].gameObject, collsInBlastRad[i].gameObject.transform.position);
					hitObjects.Add(collsInBlastRad[i].gameObject, collsInBlastRad[i]);
				}
			}
		}
	}

	protected override bool HandleBulletImpact(GameObject hitObj, Vector3 hitPos)
	{
		bool successfulHit = base.HandleBulletImpact(hitObj, hitPos);

		if (successfulHit == false)
		{
			return false;
		}

		GunTarget gunTarget = hitObj.GetComponent<GunTarget>();
		
		if (gunTarget != null)
		{
			Vector3 blastForce = hitObj.gameObject.transform.position - gameObject.transform.position;
			blastForce.Normalize();
			// An intensity of 1 gives a force of 60 * 1 / 0.5 = 120, pointing away from the blast
			// centre.
			blastForce *= BaseExplosiveForce * OurAmmoIntensity / DefaultAmmoIntensity;

			gunTarget.HitTarget(ShooterObj, blastForce, OurAmmoType, OurAmmoIntensity);
		}

		return false;
	}
}
