/*
 * Two bullet behaviours built on BaseBulletAI. ThudBulletAI passes each impact to a GunTarget.
 * When the target says to stop, or there is no target, it spawns a ricochet effect and sound and
 * despawns; otherwise it flies on. TorchBulletAI lives while the trigger is held and drifts upward
 * after release. It burns every collider within burnRadius on each sweep, and its light and sound
 * flicker and fade as its lifetime nears TimeToDespawn.
 */
using UnityEngine;

// Bullets


public class ThudBulletAI : BaseBulletAI
{
	public override BulletManager.AmmoType OurAmmoType { get { return BulletManager.AmmoType.Thud; } }

	// Thud bullets can hit more than once
	protected override bool HandleBulletImpact( GameObject hitObj, Vector3 hitPos )
	{
		// Returns false without effects when the base rejects the impact.
		if( !base.HandleBulletImpact( hitObj, hitPos ) )
		{
			return false;
		}
		
		// Get the potential GunTarget
		bool shouldDestroy = false;
		GunTarget target = hitObj.GetComponent<GunTarget>();
		if( target != null )
		{
			shouldDestroy = target.HitTarget( ShooterObj, this.gameObject.transform.forward * BulletSpeed, OurAmmoType, OurAmmoIntensity );
		}
		else
		{
			shouldDestroy = true;
		}
		if( shouldDestroy )
		{
			// Use last position to spawn explosions
			Vector3 expPos = hitPos;
			// Direction of travel since the last position. LookRotation of its negation faces the
			// effect back the way the bullet came.
			Vector3 diff = gameObject.transform.position - lastPos;
			diff.Normalize();
			Quaternion bulletRot = Quaternion.LookRotation( -diff );
			
			BulletManager.SpawnRicochetEffect( OurAmmoType, expPos, bulletRot );
			
			// Play sound
			BulletManager.PlayImpactSound( OurAmmoType, expPos );
			
			// Despawn the bullet
			DespawnBullet();
			
			return true;
		}
		else
		{
			// The target let the bullet through, so there is no effect and no despawn.
			return false;
		}
	}
}


public class TorchBulletAI : BaseBulletAI
{
	/// <summary>
	/// Upward acceleration added to the velocity each fixed step after the trigger is released.
	/// </summary>
	public float DriftVel = 50.0f;
	
	public Light torchLight;
	public float baseLightIntensity = 1.0f;
	public float lightFlickerRange = 0.3f;
	public AudioSource torchSound;
	public float baseSoundVolume = 1.0f;
	public float soundFlickerRange = 0.1f;
	
	public float flickerPerSecondMin = 4.0f;
	public float flickerPerSecondMax = 20.0f;
	private float curFlicker;
	private float curFlickerDirection = 1.0f;
	private float curFlickerSpeed = 1.0f;
	
	public float burnRadius = 1.0f;
	
	private bool triggerReleased = false;
	private float lastShotIntensity;
	
	public override BulletManager.AmmoType OurAmmoType { get { return BulletManager.AmmoType.Torch; } }
	
	/// <summary>
	/// Scales with lastShotIntensity, which CheckSweptCollision sets to the step's deltaTime, so
	/// burn intensity builds per second of contact rather than per step.
	/// </summary>
	public override float OurAmmoIntensity { get { return baseAmmoIntensity * lastShotIntensity; } }
	
	
	public override void OnSpawned()
	{
		base.OnSpawned();
		
		// Starts at the bottom of the flicker cycle. UpdateFlicker(0) applies the initial light
		// and volume without advancing.
		curFlicker = -1.0f;
		UpdateFlicker( 0.0f );
	}
	
	
	public override void OnDespawned()
	{
		triggerReleased = false;
		base.OnDespawned();
	}
	
	
	public override void Update()
	{
		float deltaTime = Time.deltaTime * ConstantsManager.WorldTimeScale;
		
		if( triggerReleased == false )
		{
			// Holding the lifetime at zero while the trigger is held keeps the torch from expiring
			// and keeps the fade at zero.
			curLifetime = 0.0f;
		}
		
		// Flicker the light
		UpdateFlicker( deltaTime );
		
		base.Update();
	}
	
	
	public override void FixedUpdate()
	{
		float deltaTime = Time.fixedDeltaTime * ConstantsManager.WorldTimeScale;
		
		if( triggerReleased )
		{
			// Drift
			bulletVelocity.y += DriftVel * deltaTime;	
		}
		
		base.FixedUpdate();
	}
	
	
	// Torch bullets are larger and burn things down as they fly by
	protected override void CheckSweptCollision( float deltaTime )
	{
		// Mask covering the Default and Shooting layers.
		int layerMask = 0;
		int defaultLayer = LayerMask.NameToLayer("Default");
		int shootingLayer = LayerMask.NameToLayer("Shooting");
		layerMask = layerMask | (1 << defaultLayer);
		layerMask = layerMask | (1 << shootingLayer);
		
		
		Collider[] hitColliders = Physics.OverlapSphere( gameObject.transform.position, burnRadius, layerMask );
		// Every overlapped collider is handled on each step, so the same object can be burned
		// repeatedly.
		for( int i = 0; i < hitColliders.Length; ++i )
		{
			lastShotIntensity = deltaTime;
			HandleBulletImpact( hitColliders[i].gameObject, hitColliders[i].gameObject.transform.position );
		}
	}
	
	
	protected override bool HandleBulletImpact( GameObject hitObj, Vector3 hitPos )
	{
		if( !base.HandleBulletImpact( hitObj, hitPos ) )
		{
			return false;
		}
		
		// Get the potential GunTarget
		GunTarget target = hitObj.GetComponent<GunTarget>();
		if( target != null )
		{
			target.HitTarget( ShooterObj, this.gameObject.transform.forward * BulletSpeed, OurAmmoType, OurAmmoIntensity );
			// Returns true only for GunTarget objects; the torch is not despawned on impact.
			return true;
		}
		else
		{
			return false;
		}
	}
	
	
	public void TriggerWasReleased()
	{
		triggerReleased = true;
	}
	
	
	void UpdateFlicker( float deltaTime )
	{
		curFlicker += curFlickerSpeed * curFlickerDirection * deltaTime;
		if( curFlicker >= 1.0f )
		{
			curFlicker = 1.0f;
			curFlickerDirection = -1.0f;
		}
		else if( curFlicker <= -1.0f )
		{
			curFlicker = -1.0f;
			curFlickerDirection = 1.0f;
			// One swing covers 2 units, so a speed of twice the per-second value gives that many
			// swings per second. For example, min 4 gives speed 8 and swings of 0.25 s.
			curFlickerSpeed = Random.Range( flickerPerSecondMin * 2.0f, flickerPerSecondMax * 2.0f );
		}
		
		// With the lifetime at half of TimeToDespawn, baseMult is 0.25, so light and volume are
		// 25% of the way from the flickered base toward zero.
		float baseMult = curLifetime / TimeToDespawn;
		baseMult = baseMult * baseMult;
		
		// Adjust the light
		if( torchLight != null )
		{
			torchLight.intensity = Mathf.Lerp( baseLightIntensity + curFlicker * lightFlickerRange, 0.0f, baseMult );
		}
		
		// Adjust the sound
		if( torchSound != null )
		{
			torchSound.volume = Mathf.Lerp( baseSoundVolume + curFlicker * soundFlickerRange, 0.0f, baseMult );
		}
	}
}
