/*
 * Drives a bubble projectile that starts at a randomly varied speed, slows toward MaxBubbleSpeed
 * and rises by DriftVel each physics step before the base class moves it and sweeps for
 * collisions. On spawn it registers with any FrankyInteractionListener in the scene. Impacts
 * arrive through HandleBulletImpact from the base sweep, and WasShot lets other shots push the
 * bubble.
 */
using System;
using UnityEngine;

public class BubbleBulletAI : BaseBulletAI
{
	public float MaxBubbleSpeed = 5.0f;
	public float BubbleDampenVel = 140.0f;
	public float DriftVel = 50.0f;

	public float BubbleSpeedRandRange = 10.0f;
	
	private const float PushForceWhenShot = 60.0f;

	public override BulletManager.AmmoType OurAmmoType {
		get { return BulletManager.AmmoType.Bubble; }
	}

	public override void OnSpawned() {
		base.OnSpawned();
		// The random factor keeps speed within BubbleSpeedRandRange of BulletSpeed: with 70 and 10
		// the factor lies between about 0.857 and 1.143, giving 60 to 80.
		float speedMod = UnityEngine.Random.Range((BulletSpeed-BubbleSpeedRandRange)/BulletSpeed,(BulletSpeed+BubbleSpeedRandRange)/BulletSpeed);
		bulletVelocity *= speedMod;

		FrankyInteractionListener franky = FindObjectOfType<FrankyInteractionListener>();
		if (franky != null) {
			franky.RegisterBubble(gameObject);
		}
	}
	public override void OnDespawned() {
		base.OnDespawned();
	}

	public override void FixedUpdate () {
		float deltaTime = Time.fixedDeltaTime*ConstantsManager.WorldTimeScale;
		float curVel = bulletVelocity.magnitude;
		// If we're going too fast, have some dampening effects
		if (curVel >= MaxBubbleSpeed) {
			// When one dampening step would reach the cap, speed is set to the cap exactly so it
			// never undershoots; at a 0.02 s step the drop is 2.8, so 6 snaps to 5 while 20 falls
			// to 17.2.
			if (curVel-BubbleDampenVel*deltaTime <= MaxBubbleSpeed) {
				bulletVelocity.Normalize();
				bulletVelocity *= MaxBubbleSpeed;
			} else {
				Vector3 dampenVec = bulletVelocity;
				dampenVec.Normalize();
				bulletVelocity -= dampenVec*BubbleDampenVel*deltaTime;
			}
		}
		// Drift comes after the cap check, so it can lift speed over the cap again, and it must
		// precede base.FixedUpdate, which moves the bubble by bulletVelocity.
		bulletVelocity.y += DriftVel*deltaTime;
		base.FixedUpdate();
	}

	public override void SetBaseAmmoIntensity (float newIntensity)
	{
		base.SetBaseAmmoIntensity (newIntensity);
		// Only intensities below 1 change speed; OnSpawned resets bulletVelocity, so a slowdown
		// applied before a spawn is lost.
		if (newIntensity < 1.0f) {
			bulletVelocity *= newIntensity;
		}
	}

	protected override bool HandleBulletImpact(GameObject hitObj, Vector3 hitPos) {
		if (!base.HandleBulletImpact(hitObj,hitPos)) {
			return false;
		}
		bool hitSomething = false;
		GunTarget gunTarget = hitObj.GetComponent<GunTarget>();
		// Consider the bullet to have hit a wall only if it can't damage anything
		if (gunTarget != null) {
			// If the target declines the hit, this returns false and the base sweep tries the next
			// collider.
			hitSomething = gunTarget.HitTarget(ShooterObj,gameObject.transform.forward*BulletSpeed,OurAmmoType,OurAmmoIntensity);
		} else {
			hitSomething = true;
		}
		if (hitSomething) {
			// Effects spawn at the hit point and face back along the direction of travel.
			Vector3 spawnPos = hitPos;
			Vector3 forward = (gameObject.transform.position - lastPos);
			forward.Normalize(); 
			Quaternion hitRot = Quaternion.LookRotation(-forward);
			BulletManager.SpawnRicochetEffect(OurAmmoType,spawnPos,hitRot);
			BulletManager.PlayImpactSound(OurAmmoType,spawnPos);
			DespawnBullet();
			return true;
		}
		return false;
	}

	/// <summary>
	/// The push is a fixed PushForceWhenShot along the incoming direction, whatever the incoming
	/// speed.
	/// </summary>
	public bool WasShot(GameObject shooterObj, Vector3 incomingBulletVelocity, BulletManager.AmmoType shotByAmmoType, float shotAmmoIntensity) {
		// Nudge it the direction it was shot
		incomingBulletVelocity.Normalize();
		bulletVelocity += incomingBulletVelocity*PushForceWhenShot;
		return true;
	}
}
