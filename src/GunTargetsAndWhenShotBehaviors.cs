/*
 * Handles what happens when a bullet reaches a target and holds a set of reactions to being shot.
 * GunTarget.HitTarget checks whether any of its WhenShot behaviours accepts the incoming ammo
 * type. If one does, it passes the hit to every behaviour through WasShot, then tells the bullet
 * whether to stop. The WhenShot subclasses override the handlers HandleBeingShotBy and
 * HandleBeingShotAtBy to react: swapping object sets, burning away and being removed, hiding and
 * reappearing on a timer, enabling objects, or revealing hidden ones. Several reactions only set a
 * flag in the handler and do the work in LateUpdate, after every collision of the frame has been
 * handled.
 */
using UnityEngine;
using System;
using PathologicalGames;


// BreakWhenShot
public class BreakWhenShot : WhenShot {
	
	/// <summary>
	/// Current state. Its inspector value decides which object set Start shows. A hit sets it to
	/// true, and sets it back to false only when canBeUnbroken is set.
	/// </summary>
	public bool isBroken = false;
	public bool canBeUnbroken = false;
	
	public AudioClip breakSound;
	public AudioClip unBreakSound;
	
	/// <summary>
	/// Shown only while intact. Null arrays are skipped, but each element is used without a null
	/// check, so every entry must be assigned.
	/// </summary>
	public GameObject[] nonBrokenObjects;
	public GameObject[] brokenObjects;
	
	public override void Start()
	{
		base.Start();
		
		// Applies the initial isBroken so the visible objects match the state before any hit.
		UpdateForBrokenState();
	}
	
	protected override void HandleBeingShotBy( GameObject shooterObj, Vector3 shotVelocity, BulletManager.AmmoType shotByAmmoType, float shotAmmoIntensity )
	{
		base.HandleBeingShotBy( shooterObj, shotVelocity, shotByAmmoType, shotAmmoIntensity );
		
		// The first hit breaks the target. Later hits repair it only when canBeUnbroken is true,
		// otherwise they do nothing beyond the base handling, so with canBeUnbroken each hit
		// toggles intact, broken, intact, and so on.
		if( isBroken == false )
		{
			isBroken = true;
			UpdateForBrokenState();
			AudioSourceEx.PlayClipAtPoint( breakSound, gameObject.transform.position );
		}
		else if( canBeUnbroken == true )
		{
			isBroken = false;
			UpdateForBrokenState();
			AudioSourceEx.PlayClipAtPoint( unBreakSound, gameObject.transform.position );
		}
	}
	
	
	/// <summary>
	/// Only defers to the base; being shot at never changes the broken state.
	/// </summary>
	protected override void HandleBeingShotAtBy( GameObject shooterObj, BulletManager.AmmoType shotByAmmoType, float shotAmmoIntensity )
	{
		base.HandleBeingShotAtBy( shooterObj, shotByAmmoType, shotAmmoIntensity );
	}
	
	
	/// <summary>
	/// Activates one array and deactivates the other so a single set is visible. In each branch the
	/// set being shown is activated before the other is hidden.
	/// </summary>
	void UpdateForBrokenState()
	{
		if( isBroken )
		{
			if( brokenObjects != null )
			{
				for( int x = 0; x < brokenObjects.Length; ++x )
				{
					brokenObjects[x].SetActive(true);
				}
			}
			if( nonBrokenObjects != null )
			{
				for( int x = 0; x < nonBrokenObjects.Length; ++x )
				{
					nonBrokenObjects[x].SetActive(false);
				}
			}
		}
		else
		{
			if( nonBrokenObjects != null )
			{
				for( int x = 0; x < nonBrokenObjects.Length; ++x )
				{
					nonBrokenObjects[x].SetActive(true);
				}
			}
			if( brokenObjects != null )
			{
				for( int x = 0; x < brokenObjects.Length; ++x )
				{
					brokenObjects[x].SetActive(false);
				}
			}
		}
	}
}


// BurnAwayWhenShot
[AddComponentMenu("Interactions/Gun/When Shot/Burn Away")]
public class BurnAwayWhenShot : WhenShot
{
	// Optional for spawning different objects
	public string spawnPoolName;
	/// <summary>
	/// Resolved in Start from spawnPoolName. When found, DespawnOrDestroy returns the object to
	/// this pool instead of destroying it.
	/// </summary>
	SpawnPool spawnPool;
	// For particles
	public string fireEffectPoolName;
	SpawnPool fireEffectPool;
	public string fireEffect;
	/// <summary>
	/// Looked up in fireEffectPool by the fireEffect name during Start and passed to Spawn for each
	/// flame.
	/// </summary>
	ParticleSystem fireEffectPrefab;
	/// <summary>
	/// Half-extents of a box, centred on the object position plus burnEffectCenterOffset, whose
	/// faces flames appear on.
	/// </summary>
	public Vector3 burnEffectHalfBounds;
	public Vector3 burnEffectCenterOffset;
	
	public GameObject objectToBurn;
	public GameObject objectToDestroy;
	/// <summary>
	/// World-scaled seconds from the start of burning away to removal.
	/// </summary>
	public float timeToBurnOut = 1.0f;
	public float timeBetweenBurnEffects = 0.3f;
	/// <summary>
	/// When above zero, an explosive bullet of this intensity is fired from the object just before
	/// it is removed.
	/// </summary>
	public float explodeAfterBurnIntensity = 0.0f;
	
	/// <summary>
	/// isOnFire drives flame spawning and isBurningAway drives shrinking and removal. Being shot at
	/// sets only isOnFire, which gives a single burst of flames, while a hit that reaches
	/// HandleBeingShotBy sets both.
	/// </summary>
	bool isOnFire = false;
	bool isBurningAway = false;
	float curBurnTime = 0.0f;
	float timeSinceLastBurnEffect = 0.0f;
	
	public override void OnSpawned()
	{
		base.OnSpawned();
		
		isOnFire = false;
		isBurningAway = false;
		curBurnTime = 0.0f;
		// Starting the timer at a full interval makes the first flame appear on the first Update
		// after catching fire.
		timeSinceLastBurnEffect = timeBetweenBurnEffects;
		
		if( objectToBurn != null )
		{
			// Restores full size, since an earlier burn shrank this object toward zero before it
			// went back to its pool.
			objectToBurn.transform.localScale = Vector3.one;
		}
	}
	
	public override void Start()
	{
		base.Start();
		
		if( spawnPoolName != null )
		{
			PoolManager.Pools.TryGetValue( spawnPoolName, out spawnPool );
		}
		
		PoolManager.Pools.TryGetValue( fireEffectPoolName, out fireEffectPool );
		
		if( fireEffectPool != null )
		{
			Transform prefab = fireEffectPool.prefabs[fireEffect];
			if( prefab != null )
			{
				fireEffectPrefab = prefab.gameObject.GetComponent<ParticleSystem>();
			}
		}
	}
	
	
	void Update()
	{
		// Uses world-scaled time, so a slowed world slows both the burn and the flames.
		float deltaTime = Time.deltaTime * ConstantsManager.WorldTimeScale;
		
		if( isBurningAway )
		{
			curBurnTime += deltaTime;
			
			// Quartic ease. With timeToBurnOut 1, at 0.5 s perc is 0.5^4 = 0.0625 and the scale is
			// still 0.9375. At 0.9 s perc is about 0.656 and the scale about 0.344. At 1 s it
			// reaches 1 and the object is removed.
			float perc = curBurnTime / timeToBurnOut;
			
			// Ease
			perc = perc * perc;
			perc = perc * perc;
			
			if( perc >= 1.0f )
			{
				perc = 1.0f;
				// Removal is requested this frame, and the scale below is still set to zero for
				// objectToBurn.
				DespawnOrDestroy();
			}
			
			// Invert so it shrinks instead of grows
			perc = 1.0f - perc;
			
			if( objectToBurn != null )
			{
				objectToBurn.transform.localScale = new Vector3( perc, perc, perc );
			}
		}
		
		if( isOnFire )
		{
			timeSinceLastBurnEffect += deltaTime;
			// The loop catches up when one frame spans several intervals. With an interval of 0.3
			// and a 0.7 s frame starting from 0, it spawns two flames and carries 0.1 over.
			while( timeSinceLastBurnEffect >= timeBetweenBurnEffects )
			{
				timeSinceLastBurnEffect -= timeBetweenBurnEffects;
				
				// Spawn some flames
				Vector3 effPos = gameObject.transform.position;
				
				// The integer Range excludes 6, so this picks one of six box faces. Modes 0 and 1
				// are the top and bottom on y, 2 and 3 are on x, and 4 and 5 are on z, with the
				// other two axes randomised across the face.
				int randMode = UnityEngine.Random.Range( 0, 6 );
				
				if( randMode == 0 )
				{
					effPos.y += burnEffectHalfBounds.y;
					effPos.x += UnityEngine.Random.Range( -burnEffectHalfBounds.x, burnEffectHalfBounds.x );
					effPos.z += UnityEngine.Random.Range( -burnEffectHalfBounds.z, burnEffectHalfBounds.z );
				}
				else if( randMode == 1 )
				{
					effPos.y -= burnEffectHalfBounds.y;
					effPos.x += UnityEngine.Random.Range( -burnEffectHalfBounds.x, burnEffectHalfBounds.x );
					effPos.z += UnityEngine.Random.Range( -burnEffectHalfBounds.z, burnEffectHalfBounds.z );
				}
				else if( randMode == 2 )
				{
					effPos.x -= burnEffectHalfBounds.x;
					effPos.y += UnityEngine.Random.Range( -burnEffectHalfBounds.y, burnEffectHalfBounds.y );
					effPos.z += UnityEngine.Random.Range( -burnEffectHalfBounds.z, burnEffectHalfBounds.z );
				}
				else if( randMode == 3 )
				{
					effPos.x += burnEffectHalfBounds.x;
					effPos.y += UnityEngine.Random.Range( -burnEffectHalfBounds.y, burnEffectHalfBounds.y );
					effPos.z += UnityEngine.Random.Range( -burnEffectHalfBounds.z, burnEffectHalfBounds.z );
				}
				else if( randMode == 4 )
				{
					effPos.z += burnEffectHalfBounds.z;
					effPos.x += UnityEngine.Random.Range( -burnEffectHalfBounds.x, burnEffectHalfBounds.x );
					effPos.y += UnityEngine.Random.Range( -burnEffectHalfBounds.y, burnEffectHalfBounds.y );
				}
				else if( randMode == 5 )
				{
					effPos.z -= burnEffectHalfBounds.z;
					effPos.x += UnityEngine.Random.Range( -burnEffectHalfBounds.x, burnEffectHalfBounds.x );
					effPos.y += UnityEngine.Random.Range( -burnEffectHalfBounds.y, burnEffectHalfBounds.y );
				}
				
				effPos += burnEffectCenterOffset;
				
				// Identity rotation, and the face offsets are in world axes, so the object's
				// orientation does not affect where or how flames appear.
				fireEffectPool.Spawn( fireEffectPrefab, effPos, Quaternion.identity );
				
				// When only shot at, the fire ends after this spawn. The loop can still spawn more
				// flames if time for further intervals has built up.
				if( isBurningAway == false )
				{
					isOnFire = false;
				}
			}
		}
	}
	
	
	protected override void HandleBeingShotBy( GameObject shooterObj, Vector3 bulletVelocity, BulletManager.AmmoType shotByAmmoType, float shotAmmoIntensity )
	{
		base.HandleBeingShotBy( shooterObj, bulletVelocity, shotByAmmoType, shotAmmoIntensity );
		
		// Knockback extinguishes the fire and undoes the shrink; any other ammo starts the full
		// burn. burn time resets only on Knockback, so repeated non-Knockback hits do not restart
		// the countdown.
		if( shotByAmmoType == BulletManager.AmmoType.Knockback )
		{
			// Extinguish
			isOnFire = false;
			isBurningAway = false;
			curBurnTime = 0.0f;
			if( objectToBurn != null )
			{
				objectToBurn.transform.localScale = new Vector3( 1.0f, 1.0f, 1.0f );
			}
		}
		else
		{
			isOnFire = true;
			isBurningAway = true;
		}
	}
	
	
	protected override void HandleBeingShotAtBy( GameObject shooterObj, BulletManager.AmmoType shotByAmmoType, float shotAmmoIntensity )
	{
		base.HandleBeingShotAtBy( shooterObj, shotByAmmoType, shotAmmoIntensity );
		
		// Uses the inherited AmmoTypeHits, so only accepted ammo sparks the one-off flames.
		if( AmmoTypeHits( shotByAmmoType ) )
		{
			isOnFire = true;
		}
	}
	
	
	/// <summary>
	/// Removes objectToDestroy when it is set, otherwise this object, through the pool when one was
	/// found in Start. The explosion is fired first, from this object's position and facing, with
	/// this object as the shooter.
	/// </summary>
	void DespawnOrDestroy()
	{
		if( explodeAfterBurnIntensity > 0.0f )
		{
			BulletManager.FireBullet( BulletManager.AmmoType.Explosive, explodeAfterBurnIntensity, gameObject, null, gameObject.transform.position, gameObject.transform.forward );
		}
		
		GameObject objToDelete = gameObject;
		if( objectToDestroy != null )
		{
			objToDelete = objectToDestroy;
		}
		
		if( spawnPool != null )
		{
			spawnPool.Despawn( objToDelete.transform );
		}
		else
		{
			// Warns only when a pool name was given but not resolved; an empty name means
			// destruction was expected.
			if( spawnPoolName != null && spawnPoolName.Length > 0 )
			{
				DebugConsole.LogWarning( "Warning: Hard-deleting object '" + gameObject.name +  "' even though it listed (invalid) spawn pool '" + spawnPoolName + "' - results may be inconsistent." );
			}
			GameObject.Destroy( objToDelete );
		}
	}
}


// DespawnBulletWhenShot
[AddComponentMenu("Interactions/Gun/When Shot/Despawn Bullet")]
public class DespawnBulletWhenShot : WhenShot {
	
	/// <summary>
	/// Bullet to despawn on a hit; with none assigned, a hit has no effect beyond the base.
	/// </summary>
	public BaseBulletAI bulletAI;
	
	bool shouldSelfDestruct = false;
	
	public override void OnSpawned()
	{
		base.OnSpawned();
		
		// Cleared on spawn because the component is reused from a pool and would otherwise despawn
		// again at once.
		shouldSelfDestruct = false;
	}
	
	void LateUpdate()
	{
		// Have to wait until late to try and get the correct points in for the decal spawning, etc
		if( shouldSelfDestruct == true &&
			bulletAI != null )
		{
			// The flag stays set until OnSpawned clears it, so this relies on DespawnBullet taking
			// the bullet out of play.
			bulletAI.DespawnBullet();
		}
	}
	
	protected override void HandleBeingShotBy( GameObject shooterObj, Vector3 bulletVelocity, BulletManager.AmmoType shotByAmmoType, float shotAmmoIntensity )
	{
		base.HandleBeingShotBy( shooterObj, bulletVelocity, shotByAmmoType, shotAmmoIntensity );
		
		// Bullets may have multiple collisions within a single update
		// Delaying the destroy until late is the best way to avoid this
		shouldSelfDestruct = true;
	}
}


// DestroyWhenShot
[AddComponentMenu("Interactions/Gun/When Shot/Destroy")]
public class DestroyWhenShot : WhenShot {
	
	/// <summary>
	/// Set by any hit that reaches the handler. The object is destroyed in the next LateUpdate,
	/// after all of that frame's collisions.
	/// </summary>
	bool shouldSelfDestruct = false;
	
	protected override void HandleBeingShotBy( GameObject shooterObj, Vector3 bulletVelocity, BulletManager.AmmoType shotByAmmoType, float shotAmmoIntensity )
	{
		base.HandleBeingShotBy( shooterObj, bulletVelocity, shotByAmmoType, shotAmmoIntensity );
		
		// Bullets may have multiple collisions within a single update
		// Delaying the destroy until late is the best way to avoid this
		shouldSelfDestruct = true;
	}
	
	void LateUpdate()
	{
		// Have to wait until late to try and get the correct points in for the decal spawning, etc
		if( shouldSelfDestruct == true )
		{
			// Destroys the whole GameObject directly, with no pool involved.
			GameObject.Destroy( gameObject );
		}
	}
}


// DisappearWhenShot
[AddComponentMenu("Interactions/Gun/When Shot/Disappear")]
public class DisappearWhenShot : WhenShot
{
	/// <summary>
	/// True while forced from code, or while parentSwitch exists and is off. For example,
	/// forceDisappear false with the switch off still reads true.
	/// </summary>
	public bool ForceDisappear
	{
		get
		{
			bool result = forceDisappear;
			if( parentSwitch != null )
			{
				result = result || !parentSwitch.SwitchState;
			}
			return result;
		}
		set
		{
			forceDisappear = value;
		}
	}
	protected bool forceDisappear;
	/// <summary>
	/// The value of ForceDisappear from the previous FixedUpdate, used to catch the step where
	/// forcing ends.
	/// </summary>
	bool lastForceDisappear;
	
	/// <summary>
	/// World-scaled seconds the object stays hidden after a shot before it reappears.
	/// </summary>
	const float TimeToReveal = 5.0f;
	
	public Switch parentSwitch;
	public StuffSensitiveRegion characterSensor;
	/// <summary>
	/// Pool used for both effects.
	/// </summary>
	const string effectPoolName = "Environment Effects";
	
	public AudioClip disappearSound;
	public string disappearEffect;
	ParticleSystem disappearEffectPrefab;
	public AudioClip revealSound;
	public string revealEffect;
	ParticleSystem revealEffectPrefab;
	public GameObject[] objectsToHide;
	
	public TweenScale[] revealTweens;
	
	protected bool isInvisible = false;
	/// <summary>
	/// Countdown to Reveal; zero means no reveal is pending.
	/// </summary>
	private float timeUntilReveal = 0.0f;
	
	protected SpawnPool effectPool;
	
	public override void Start()
	{
		base.Start();
		
		// With no pool, both prefabs stay null and Disappear and Reveal skip spawning effects.
		PoolManager.Pools.TryGetValue( effectPoolName, out effectPool );
		
		if( effectPool != null )
		{
			Transform prefab = null;
			
			if( disappearEffect != String.Empty )
			{
				prefab = effectPool.prefabs[disappearEffect];
				if( prefab != null )
				{
					disappearEffectPrefab = prefab.gameObject.GetComponent<ParticleSystem>();
				}
			}
			
			if( revealEffect != String.Empty )
			{			
				prefab = effectPool.prefabs[revealEffect];
				if( prefab != null )
				{
					revealEffectPrefab = prefab.gameObject.GetComponent<ParticleSystem>();
				}
			}
		}
	}
	
	// Force it to disappear/reveal just before getting harmed or walked into
	public virtual void FixedUpdate()
	{
		float deltaTime = Time.fixedDeltaTime * ConstantsManager.WorldTimeScale;
		
		// When forcing has just ended, schedules a near-immediate reveal (0.001 s) through the
		// normal countdown, so the sensor check still applies.
		if( !ForceDisappear && lastForceDisappear )
		{
			timeUntilReveal = 0.001f;
		}
		
		lastForceDisappear = ForceDisappear;
		
		// The countdown pauses entirely while forced.
		if( !ForceDisappear &&
			timeUntilReveal > 0.0f )
		{
			timeUntilReveal -= deltaTime;
			
			// If there is a sensor, don't count down unless the character has moved away
			if( characterSensor != null &&
				characterSensor.IsStuffNearby() )
			{
				if( timeUntilReveal <= 0.0f )
				{
					timeUntilReveal = 0.001f;
				}
			}
			
			if( timeUntilReveal <= 0.0f )
			{
				timeUntilReveal = 0.0f;
				Reveal();
			}
		}
		// Forcing hides the object at once. Because isInvisible guards this call, Disappear runs
		// only once per forced period.
		if( ForceDisappear &&
			!isInvisible )
		{
			Disappear();
		}
	}
	
	protected override void HandleBeingShotBy( GameObject shooterObj, Vector3 shotVelocity, BulletManager.AmmoType shotByAmmoType, float shotAmmoIntensity )
	{
		base.HandleBeingShotBy( shooterObj, shotVelocity, shotByAmmoType, shotAmmoIntensity );
		
		// Shots while already hidden do not extend the hidden time.
		if( !isInvisible )
		{
			Disappear();
		}
	}
	
	
	protected override void HandleBeingShotAtBy( GameObject shooterObj, BulletManager.AmmoType shotByAmmoType, float shotAmmoIntensity )
	{
		base.HandleBeingShotAtBy( shooterObj, shotByAmmoType, shotAmmoIntensity );
	}
	
	/// <summary>
	/// Deactivates only the listed objects, so this component keeps running its FixedUpdate unless
	/// its own object is in objectsToHide. Re-arms the five-second reveal timer.
	/// </summary>
	protected void Disappear()
	{
		if( disappearSound != null )
		{
			AudioSourceEx.PlayClipAtPoint( disappearSound, gameObject.transform.position );
		}
		if( disappearEffectPrefab != null )
		{
			effectPool.Spawn( disappearEffectPrefab, gameObject.transform.position, gameObject.transform.rotation );
		}
		
		if( objectsToHide != null )
		{
			for( int x = 0; x < objectsToHide.Length; ++x )
			{
				objectsToHide[x].SetActive(false);
			}
		}
		
		isInvisible = true;
		timeUntilReveal = TimeToReveal;
	}
	
	/// <summary>
	/// Reverses Disappear and plays any reveal tweens.
	/// </summary>
	protected void Reveal()
	{
		if( revealSound != null )
		{
			AudioSourceEx.PlayClipAtPoint( revealSound, gameObject.transform.position );
		}
		if( revealEffectPrefab != null )
		{
			effectPool.Spawn( revealEffectPrefab, gameObject.transform.position, gameObject.transform.rotation );
		}
		
		if( objectsToHide != null )
		{
			for( int x = 0; x < objectsToHide.Length; ++x )
			{
				objectsToHide[x].SetActive(true);
			}
		}
		
		if( revealTweens != null )
		{
			for( int x = 0; x < revealTweens.Length; ++x )
			{
				revealTweens[x].ResetToBeginning();
				// Each tween is rewound and its scale snapped to the start value before playing,
				// so the object grows in from that scale on every reveal.
				revealTweens[x].gameObject.transform.localScale = revealTweens[x].from;
				revealTweens[x].PlayForward();
			}
		}
		
		isInvisible = false;
	}
}


// DisappearWhenShotOrSteppedOn
[AddComponentMenu("Interactions/Gun/When Shot/Step Sensitive Disappear")]
public class DisappearWhenShotOrSteppedOn : DisappearWhenShot {
	
	/// <summary>
	/// Has the same text as the base constant; the base Start has already resolved effectPool from
	/// it.
	/// </summary>
	const string effectPoolName = "Environment Effects";
	
	public StuffSensitiveRegion steppedOnSensor;
	public AudioClip shakeSound;
	public string shakeEffect;
	ParticleSystem shakeEffectPrefab;
	/// <summary>
	/// World-scaled delay between being stepped on and disappearing.
	/// </summary>
	public float TimeToSelfDestruct = 1.0f;
	
	bool isSelfDestructing = false;
	float selfDestructRemaining = 0.0f;
	
	public override void Start()
	{
		base.Start();
		
		if( effectPool != null )
		{
			Transform prefab = null;
			
			if( shakeEffect != String.Empty )
			{
				prefab = effectPool.prefabs[shakeEffect];
				if( prefab != null )
				{
					shakeEffectPrefab = prefab.gameObject.GetComponent<ParticleSystem>();
				}
			}
		}
	}
	
	/// <summary>
	/// Runs the base hide and reveal logic first, then the step countdown.
	/// </summary>
	public override void FixedUpdate()
	{
		base.FixedUpdate();
		
		float deltaTime = Time.fixedDeltaTime * ConstantsManager.WorldTimeScale;
		
		// Checked every step, but TriggerSelfDestruct ignores calls while counting down or hidden,
		// so standing still does not restart the delay.
		if( steppedOnSensor.IsStuffNearby() )
		{
			TriggerSelfDestruct();
		}
		
		// Track self destruction
		if( isSelfDestructing )
		{
			// With TimeToSelfDestruct 1, fixed steps of 0.02 s and a world time scale of 1, this
			// takes 50 steps before Disappear.
			selfDestructRemaining -= deltaTime;
			if( selfDestructRemaining <= 0.0f )
			{
				selfDestructRemaining = 0.0f;
				isSelfDestructing = false;
				
				// Skipped if a shot already hid the object during the delay.
				if( !isInvisible )
				{
					Disappear();
				}
			}
		}
	}
	
	/// <summary>
	/// Starts the delay and plays the shake cues once per trigger. Has no effect while a countdown
	/// is running or the object is hidden.
	/// </summary>
	public void TriggerSelfDestruct()
	{
		if( !isSelfDestructing && !isInvisible )
		{
			isSelfDestructing = true;
			selfDestructRemaining = TimeToSelfDestruct;
			
			if( shakeSound != null )
			{
				AudioSourceEx.PlayClipAtPoint( shakeSound, gameObject.transform.position );
			}
			if( shakeEffectPrefab != null )
			{
				effectPool.Spawn( shakeEffectPrefab, gameObject.transform.position, gameObject.transform.rotation );
			}
		}
	}
}


// EnableWhenShot
[AddComponentMenu("Interactions/Gun/When Shot/Enable")]
public class EnableWhenShot : WhenShot {
	
	public GameObject[] affectedObjects;
	
	/// <summary>
	/// State applied to every affected object on a hit; false makes this a disable-on-shot
	/// behaviour.
	/// </summary>
	public bool stateWhenShot = true;
	
	bool justGotShot = false;
	
	protected override void HandleBeingShotBy( GameObject shooterObj, Vector3 bulletVelocity, BulletManager.AmmoType shotByAmmoType, float shotAmmoIntensity )
	{
		base.HandleBeingShotBy( shooterObj, bulletVelocity, shotByAmmoType, shotAmmoIntensity );
		
		justGotShot = true;
	}
	
	/// <summary>
	/// Applies once after a frame's hits, then clears the flag. Only objects not already in the
	/// target state are changed.
	/// </summary>
	void LateUpdate()
	{
		if( justGotShot == true )
		{
			justGotShot = false;
			
			if( affectedObjects != null && affectedObjects.Length > 0 )
			{
				for( int i = 0; i < affectedObjects.Length; ++i )
				{
					if( affectedObjects[i].activeSelf != stateWhenShot )
					{
						affectedObjects[i].SetActive( stateWhenShot );
					}
				}
			}
		}
	}
}


// GunTarget
[AddComponentMenu("Interactions/Gun/Gun Target")]
public class GunTarget : MonoBehaviour {
	
	public GameObject targetObject;
	public WhenShot[] whenShotBehaviors;
	
	/// <summary>
	/// When true, hits whose ammo no behaviour accepts let the bullet continue.
	/// </summary>
	public bool nonDamagingHitsIgnored = false;
	/// <summary>
	/// When false, HitTarget always returns false.
	/// </summary>
	public bool destroyBulletOnHit = true;
	
	/// <summary>
	/// Returns whether the bullet should stop. If destroyBulletOnHit is false, the result is false.
	/// If the ammo is accepted, the result is true. If the ammo is not accepted, the result is
	/// false when nonDamagingHitsIgnored is set and true otherwise.
	/// </summary>
	public virtual bool HitTarget( GameObject shooterObj, Vector3 shotVelocity, BulletManager.AmmoType shotAmmoType, float shotAmmoIntensity = 1.0f )
	{
		bool hitDamaged = AmmoTypeHits( shotAmmoType );
		if( hitDamaged && whenShotBehaviors != null && whenShotBehaviors.Length > 0 )
		{
			// Once any behaviour accepts the ammo, every behaviour receives WasShot.
			for( int i = 0; i < whenShotBehaviors.Length; ++i )
			{
				whenShotBehaviors[i].WasShot( shooterObj, shotVelocity, shotAmmoType, shotAmmoIntensity );
			}
		}
		
		if( destroyBulletOnHit == false || ( nonDamagingHitsIgnored && !hitDamaged ) )
		{
			return false;
		}
		else
		{
			return true;
		}
	}
	
	// Convenience function...
	bool AmmoTypeHits( BulletManager.AmmoType incomingAmmoType )
	{
		// With no behaviours, every ammo type counts as a hit.
		if( whenShotBehaviors == null || whenShotBehaviors.Length == 0 )
		{
			return true;
		}
		
		for( int i = 0; i < whenShotBehaviors.Length; ++i )
		{
			if( whenShotBehaviors[i].AmmoTypeHits( incomingAmmoType ) )
			{
				return true;
			}
		}
		
		return false;
	}
}


// IgniteWhenShot
public class IgniteWhenShot : WhenShot
{
	public AudioClip igniteSound;
	public AudioClip extinguishSound;
	
	public GameObject[] ignitedObjects;
	public GameObject[] extinguishedObjects;
	
	/// <summary>
	/// Starts lit; Start applies this state.
	/// </summary>
	bool isIgnited = true;
	
	/// <summary>
	/// Setting the property from code updates the objects and the accepted ammo but plays no sound.
	/// Setting the same value does nothing.
	/// </summary>
	public bool IsIgnited
	{
		get
		{
			return isIgnited;
		}
		set
		{
			if( value != isIgnited )
			{
				isIgnited = value;
				UpdateForIgnitionState();
			}
		}
	}
	
	public override void Start()
	{
		base.Start();
		
		UpdateForIgnitionState();
	}
	
	protected override void HandleBeingShotBy( GameObject shooterObj, Vector3 shotVelocity, BulletManager.AmmoType shotByAmmoType, float shotAmmoIntensity )
	{
		base.HandleBeingShotBy( shooterObj, shotVelocity, shotByAmmoType, shotAmmoIntensity );
		
		// Knockback can only extinguish and Torch can only ignite. A single shot has one ammo
		// type, so it changes the state at most once.
		if( isIgnited == true && shotByAmmoType == BulletManager.AmmoType.Knockback )
		{			
			isIgnited = false;
			UpdateForIgnitionState();
			AudioSourceEx.PlayClipAtPoint( extinguishSound, gameObject.transform.position );
		}
		if( isIgnited == false && shotByAmmoType == BulletManager.AmmoType.Torch )
		{
			isIgnited = true;
			UpdateForIgnitionState();
			AudioSourceEx.PlayClipAtPoint( igniteSound, gameObject.transform.position );
		}
	}
	
	
	protected override void HandleBeingShotAtBy( GameObject shooterObj, BulletManager.AmmoType shotByAmmoType, float shotAmmoIntensity )
	{
		base.HandleBeingShotAtBy( shooterObj, shotByAmmoType, shotAmmoIntensity );
	}
	
	
	void UpdateForIgnitionState()
	{
		if( isIgnited )
		{
			if( ignitedObjects != null )
			{
				for( int x = 0; x < ignitedObjects.Length; ++x )
				{
					ignitedObjects[x].SetActive(true);
				}
			}
			if( extinguishedObjects != null )
			{
				for( int x = 0; x < extinguishedObjects.Length; ++x )
				{
					extinguishedObjects[x].SetActive(false);
				}
			}
			
			// Replaces the inherited requiredAmmoTypes so only the ammo that would change state is
			// listed: Knockback while lit, Torch while out.
			requiredAmmoTypes = new BulletManager.AmmoType[] { BulletManager.AmmoType.Knockback };
		}
		else
		{
			if( extinguishedObjects != null )
			{
				for( int x = 0; x < extinguishedObjects.Length; ++x )
				{
					extinguishedObjects[x].SetActive(true);
				}
			}
			if( ignitedObjects != null )
			{
				for( int x = 0; x < ignitedObjects.Length; ++x )
				{
					ignitedObjects[x].SetActive(false);
				}
			}
			
			requiredAmmoTypes = new BulletManager.AmmoType[] { BulletManager.AmmoType.Torch };
		}
	}
}


// MetalTarget
[AddComponentMenu("Interactions/Gun/Metal Target")]
public class MetalTarget : GunTarget {
	
	public override bool HitTarget( GameObject shooterObj, Vector3 shotVelocity, BulletManager.AmmoType shotAmmoType, float shotAmmoIntensity = 1.0f )
	{
		// Grapple bullets cant get stuck.  In fact they cant even hit
		if( shotAmmoType == BulletManager.AmmoType.Grapple )
		{
			// Returns true and skips the base, so no WhenShot behaviour reacts to a grapple.
			return true;
		}
		else
		{
			return base.HitTarget( shooterObj, shotVelocity, shotAmmoType, shotAmmoIntensity );
		}
	}
}


// RevealWhenShot
[AddComponentMenu("Interactions/Gun/When Shot/Reveal")]
public class RevealWhenShot : WhenShot {
	
	public GameObject[] objectsToHide;
	public GameObject[] objectsToReveal;
	public AudioClip revealSound;
	
	bool justGotShot = false;
	bool hasBeenRevealed = false;
	
	public override void Start()
	{
		base.Start();
		
		// Force hide the reveal objects
		if( objectsToHide != null && objectsToHide.Length > 0 )
		{
			for( int i = 0; i < objectsToHide.Length; ++i )
			{
				// Sets both sets explicitly so the scene starts in the pre-shot layout, whatever
				// state the editor left them in.
				objectsToHide[i].SetActive( true );
			}
		}
		if( objectsToReveal != null && objectsToReveal.Length > 0 )
		{
			for( int i = 0; i < objectsToReveal.Length; ++i )
			{
				objectsToReveal[i].SetActive( false );
			}
		}
	}
	
	/// <summary>
	/// Performs the swap after the frame's hits. Repeat shots re-apply it, but the sound plays only
	/// on the first reveal.
	/// </summary>
	void LateUpdate()
	{
		if( justGotShot == true )
		{
			justGotShot = false;
			
			if( objectsToHide != null && objectsToHide.Length > 0 )
			{
				for( int i = 0; i < objectsToHide.Length; ++i )
				{
					objectsToHide[i].SetActive( false );
				}
			}
			if( objectsToReveal != null && objectsToReveal.Length > 0 )
			{
				for( int i = 0; i < objectsToReveal.Length; ++i )
				{
					objectsToReveal[i].SetActive( true );
				}
			}
			
			if( hasBeenRevealed == false )
			{
				hasBeenRevealed = true;
				
				if( revealSound != null )
				{
					AudioSourceEx.PlayClipAtPointModulated( revealSound, gameObject.transform.position, 0.95f, 1.0f, 0.95f, 1.0f );
				}
			}
		}
	}
	
	protected override void HandleBeingShotBy( GameObject shooterObj, Vector3 bulletVelocity, BulletManager.AmmoType shotByAmmoType, float shotAmmoIntensity )
	{
		base.HandleBeingShotBy( shooterObj, bulletVelocity, shotByAmmoType, shotAmmoIntensity );
		
		justGotShot = true;
	}
}
