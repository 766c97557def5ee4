using UnityEngine;
using PathologicalGames;

/// <summary>
/// Drives walk-character animator states, pooled particle effects, sounds and the invulnerability
/// blink.
/// </summary>
public class SideScrollingWalkAnimation : MonoBehaviour
{
	///////////////////////////////////////////////////////////////////////////
//member data and functions

private const float AnimTimeToFall = 0.1f;
private const float AnimFadeTime = 0.2f;

public string effectPoolName;
public string jumpEffect;
public string landEffect;
public string footstepEffect;
public string pootEffect;
public string loveEffect;
public AudioClip jumpSound;
public AudioClip landSound;
public AudioClip footstepSound;
public AudioClip painSound;
public AudioClip pootSound;
public AudioClip loveSound;

public Vector3 AnimatedPosition
{
	get { return animatedCenterObj.transform.position; }
}

public Vector3 AnimatedFootPosition
{
	get
	{
		Vector3 animatedFootPosition = animatedCenterObj.transform.position + offsetToFeet;
		return animatedFootPosition;
	}
}

public Vector3 AnimatedHeadPosition
{
	get
	{
		Vector3 animatedHeadPosition = animatedCenterObj.transform.position + offsetToHead;
		return animatedHeadPosition;
	}
}

public Quaternion AnimatedRotation
{
	get { return animatedCenterObj.transform.rotation; }
}

public float damageImmuneBlinkTime = 0.2f;
private float damageImmuneBlinkTimer = 0f;
private bool damageImmuneBlinkedOut = false;
private ReactionAnims queuedReaction = ReactionAnims.Invalid;

/// <summary>
/// Returns true if either a particle or a sound was played, so a sound with no pooled effect still
/// counts.
/// </summary>
public bool PlayEffect( string effectToPlay )
{
	bool effectPlayed = false;
	
	ParticleSystem effectPrefab = null;
	AudioClip effectSound = null;
	bool effectPrefabIsAttached = false;
	bool effectPrefabComesFromFeet = false;
	bool effectPrefabComesFromHead = false;
	Vector3 effectPrefabPositionOffset = new Vector3( 0f, 0f, 0f );

	GetEffectData( effectToPlay, out effectPrefab, out effectSound, out effectPrefabIsAttached, out effectPrefabComesFromFeet, out effectPrefabComesFromHead );
	
	ParticleSystem spawnedEffect = null;
	if( effectPool != null )
	{
		Vector3 effectPosition;
		if( effectPrefabComesFromFeet == true )
		{
			effectPosition = AnimatedFootPosition;
		}
		else if( effectPrefabComesFromHead == true )
		{
			effectPosition = AnimatedHeadPosition;
		}
		else
		{
			effectPosition = this.transform.position;
		}
		effectPosition += effectPrefabPositionOffset;
		Quaternion effectRotation = this.transform.rotation;
		
		if( effectPrefab != null )
		{
			// Attached effects are parented after spawning, so they follow the character from the
			// spawn point.
			spawnedEffect = effectPool.Spawn( effectPrefab, effectPosition, effectRotation );
			effectPlayed = true;
			
			if( effectPrefabIsAttached == true )
			{
				spawnedEffect.transform.parent = this.transform;
			}
		}
	}
	
	if( effectSound != null )
	{
		AudioSourceEx.PlayClipAtPointModulated( effectSound, this.gameObject.transform.position );
		effectPlayed = true;
	}
	
	return effectPlayed;
}

/// <summary>
/// Maps an effect name to its prefab, sound and spawn anchor; unknown names leave every output null
/// or false.
/// </summary>
protected virtual void GetEffectData( string effectToPlay, out ParticleSystem effectPrefab, out AudioClip effectSound, out bool effectPrefabIsAttached, out bool effectPrefabComesFromFeet, out bool effectPrefabComesFromHead )
{
	effectPrefab = null;
	effectSound = null;
	effectPrefabIsAttached = false;
	effectPrefabComesFromFeet = false;
	effectPrefabComesFromHead = false;
	
	switch( effectToPlay )
	{
		case "Jump":
			effectPrefabComesFromFeet = true;
			effectPrefab = jumpEffectPrefab;
			effectSound = jumpSound;
			break;
		case "Land":
			effectPrefabComesFromFeet = true;
			effectPrefab = landEffectPrefab;
			effectSound = landSound;
			break;
		case "Footstep":
			effectPrefabComesFromFeet = true;
			effectPrefab = footstepEffectPrefab;
			effectSound = footstepSound;
			break;
		case "Poot":
			effectPrefabComesFromFeet = true;
			effectPrefab = pootEffectPrefab;
			effectSound = pootSound;
			break;
		case "Love":
			effectPrefabComesFromHead = true;
			effectPrefab = loveEffectPrefab;
			effectSound = loveSound;
			break;
	}
}

public WalkSoul soulComp;
public Animator animatorObj;
public GameObject animatedCenterObj;
public ParticleSystem stunnedEffect;
public Vector3 offsetToFeet = Vector3.zero;
public Vector3 offsetToHead = Vector3.zero;
protected GameObject[] individualMeshObjects;
private SpawnPool effectPool;
private ParticleSystem jumpEffectPrefab;
private ParticleSystem landEffectPrefab;
private ParticleSystem footstepEffectPrefab;
private ParticleSystem pootEffectPrefab;
private ParticleSystem loveEffectPrefab;

public virtual void Awake()
{
}

public virtual void Start()
{
	// Prefabs are looked up once here, so effects added to the pool later are not picked up.
	PoolManager.Pools.TryGetValue( effectPoolName, out effectPool );

	if( effectPool != null )
	{
		Transform effectTrans = null;
		if( jumpEffect != string.Empty )
		{
			effectTrans = effectPool.prefabs[jumpEffect];
			if( effectTrans != null )
				jumpEffectPrefab = effectTrans.gameObject.GetComponent<ParticleSystem>();
		}
		if( landEffect != string.Empty )
		{
			effectTrans = effectPool.prefabs[landEffect];
			if( effectTrans != null )
				landEffectPrefab = effectTrans.gameObject.GetComponent<ParticleSystem>();
		}
		if( footstepEffect != string.Empty )
		{
			effectTrans = effectPool.prefabs[footstepEffect];
			if( effectTrans != null )
				footstepEffectPrefab = effectTrans.gameObject.GetComponent<ParticleSystem>();
		}
		if( pootEffect != string.Empty )
		{
			effectTrans = effectPool.prefabs[pootEffect];
			if( effectTrans != null )
				pootEffectPrefab = effectTrans.gameObject.GetComponent<ParticleSystem>();
		}
		if( loveEffect != string.Empty )
		{
			effectTrans = effectPool.prefabs[loveEffect];
			if( effectTrans != null )
				loveEffectPrefab = effectTrans.gameObject.GetComponent<ParticleSystem>();
		}
	}
}

/// <summary>
/// Pooled characters keep their animator across despawn, so the Blink layer weight is restored on
/// every enable.
/// </summary>
public virtual void OnEnable()
{
	//This is to ensure persistance across objects spawning/despawning: when object is spawned,
	//	we need to make sure any persistent animations are set to their "should be on" weight
	if( animatorObj != null )
	{
		for( int curLayerIndex = 0; curLayerIndex < animatorObj.layerCount; curLayerIndex++ )
		{
			string layerName = animatorObj.GetLayerName( curLayerIndex );
			if( layerName == "Blink" )
			{
				animatorObj.SetLayerWeight( curLayerIndex, 1f );
			}
		}
	}
}

public virtual void Update()
{
	// Scaled by the world time scale so blinking and timers slow with world time.
	float deltaTime = Time.deltaTime * ConstantsManager.WorldTimeScale;
		
	if( animatorObj != null && animatorObj.gameObject.activeInHierarchy == false )
	{
		return;
	}
	
	//lerp the damage blending on and off if they're immune
	if( soulComp.IsDamageImmune == true )
	{
		damageImmuneBlinkTimer -= deltaTime;
		if( damageImmuneBlinkTimer <= 0f )
		{
			damageImmuneBlinkedOut = !damageImmuneBlinkedOut;
			damageImmuneBlinkTimer = damageImmuneBlinkTime;
			// The interval eases with remaining immunity, e.g. with 0.2s blink time and half the
			// immunity left: 1 - 0.5² = 0.75, giving 0.15s.
			float percentToUpdate = 1f - soulComp.DamageImmunePercentRemaining;
			percentToUpdate *= percentToUpdate;
			percentToUpdate = 1f - percentToUpdate;
			damageImmuneBlinkTimer *= percentToUpdate;
			// Intervals that give 15 to 25 blinks per second are fixed at 1/15s.
			if( Mathf.Abs( 20f - 1f / damageImmuneBlinkTimer ) <= 5f )
			{
				damageImmuneBlinkTimer = 1f / 15f;
			}
			if( individualMeshObjects != null )
			{
				for( int curObj = 0; curObj < individualMeshObjects.Length; curObj++ )
				{
					if( individualMeshObjects[curObj] != null )
					{
						// Blinking toggles whole mesh objects on and off, not a material.
						individualMeshObjects[curObj].SetActive( !damageImmuneBlinkedOut );
					}
				}
			}
		}
	}
	else if( damageImmuneBlinkedOut == true )
	{
		//clear up the blending when the immunity ends
		if( individualMeshObjects != null )
		{
			for( int curObj = 0; curObj < individualMeshObjects.Length; curObj++ )
			{
				if( individualMeshObjects[curObj] != null )
				{
					individualMeshObjects[curObj].SetActive( true );
				}
			}
		}
		
		damageImmuneBlinkedOut = false;
	}
	
	//the little stars on his head are emitted while he is out of health
	if( stunnedEffect != null )
	{
		// Stars show only at exactly zero health.
		if( soulComp.CurHealth == 0 )
		{
			stunnedEffect.enableEmission = true;
		}
		else
		{
			stunnedEffect.enableEmission = false;
		}
	}
	
	UpdateAnimationState();
}

private enum ReactionAnims
{
	Invalid = 0, //invalid,low priority
	Surprised,
}

//Only works for newly constructed animatorControllers
//animation state names
private bool hasAnimParams = false;
/// <summary>
/// Never assigned, so it stays 0 and always names the first animator layer.
/// </summary>
private int	baseLayerIndex;
private int idleStateHash;
private int idleStateTagHash;
private int runStateHash;
private int jumpStateHash;
private int fallStateHash;
private int landStateHash;
private int surprisedStateHash;
private int dyingStateHash;
private int deadStateHash;
private int deadEndStateHash;
//animator params
private int animRandomValueParam;
/// <summary>
/// Caches state hashes as "&lt;layer&gt;.&lt;State&gt;" once per component; returns false without
/// an animator.
/// </summary>
protected bool GetAnimatorParamaters()
{
	if( animatorObj == null )
	{
		return false;
	}
	if( hasAnimParams == true )
	{
		return true;
	}
	//animator params
	animRandomValueParam = Animator.StringToHash( "randomValue" );
	//animation state names
	string layer0Name = animatorObj.GetLayerName( baseLayerIndex );
	idleStateHash = Animator.StringToHash( layer0Name + ".Idle" );
	idleStateTagHash = Animator.StringToHash( "Idle" );
	runStateHash = Animator.StringToHash( layer0Name + ".Run" );
	jumpStateHash = Animator.StringToHash( layer0Name + ".Jump" );
	fallStateHash = Animator.StringToHash( layer0Name + ".Fall" );
	landStateHash = Animator.StringToHash( layer0Name + ".Land" );
	surprisedStateHash = Animator.StringToHash( layer0Name + ".Surprised" );
	dyingStateHash = Animator.StringToHash( layer0Name + ".Dying" );
	deadStateHash = Animator.StringToHash( layer0Name + ".Dead" );
	deadEndStateHash = Animator.StringToHash( layer0Name + ".DeadEnd" );
	hasAnimParams = true;
	return true;
}
/// <summary>
/// Picks the state by priority: dying, a queued one-shot reaction, falling after 0.1s in the air,
/// running, then idle. A unique state name from the soul overrides all of these unless skipped.
/// </summary>
protected bool UpdateAnimationState( bool skipUniqueState = false )
{
	if( animatorObj == null || animatorObj.gameObject.activeInHierarchy == false  )
	{
		return false;
	}
	
	GetAnimatorParamaters();
	
	int desiredAnimState = idleStateHash; //Touchdown!
	if( soulComp.CurHealth == 0 )
	{
		desiredAnimState = dyingStateHash;
	}
	else if( queuedReaction != ReactionAnims.Invalid )
	{
		//Instantaneous, oneshot reactions:
		if( queuedReaction == ReactionAnims.Surprised )
		{
			desiredAnimState = surprisedStateHash;
		}
		// A reaction is consumed on the frame it is read even if the crossfade below is
		// suppressed.
		queuedReaction = ReactionAnims.Invalid;
	}
	else if( soulComp.IsGrounded == false && soulComp.AirbornTime > AnimTimeToFall )
	{
		//Falling!! AAAAAAAAAAAHHH
		desiredAnimState = fallStateHash;
	}
	else if( soulComp.IsRunning == true )
	{
		//I wuz runnin this whole time!
		desiredAnimState = runStateHash;
	}
	
	//let the unique states override for"too" complex animations
	if( skipUniqueState == false && soulComp.UniqueState != null )
	{
		string layer0Name = animatorObj.GetLayerName( baseLayerIndex );
		// Unique state names must exist on the base layer, otherwise the crossfade fails.
		desiredAnimState = Animator.StringToHash( layer0Name + "." + soulComp.UniqueState );
	}

	//Set the animation we want
	bool forceTransitionAnimation = false;
	int curAnimState = animatorObj.GetCurrentAnimatorStateInfo( baseLayerIndex ).nameHash;
	if( curAnimState != desiredAnimState )
	{
		forceTransitionAnimation = true;

		//Check if we're declining a transitionary animation
		//_If we're not dying and surprised... Allow him to do a 'poot' or something instead
		if( curAnimState == surprisedStateHash )
		{
			// A surprised state is allowed to finish before anything else is forced.
			forceTransitionAnimation = false;
		}

		//If we're this far past landing, don't transition to it (the ideal would be for him to land late into the animation when in the air)
		if( desiredAnimState == fallStateHash && curAnimState == jumpStateHash )
		{
			forceTransitionAnimation = false;
		}

		//Special case for stopping: enter the landing first
		if( desiredAnimState == idleStateHash )
		{
			if( curAnimState == deadStateHash )
			{
				// Reaching idle from Dead moves on to DeadEnd instead.
				desiredAnimState = deadEndStateHash;
			}
			if( curAnimState == landStateHash )
			{
				forceTransitionAnimation = false;
			}
			else if( curAnimState == deadEndStateHash )
			{
				forceTransitionAnimation = false;
			}
			else if( animatorObj.GetCurrentAnimatorStateInfo( baseLayerIndex ).tagHash == idleStateTagHash )
			{
				//don't re-force an idle anim if we are already in an idle anim
				forceTransitionAnimation = false;
			}
		}
		
		//Special case for: don't let yourself get stuck in a land anim
		if( curAnimState == landStateHash )
		{
			// Land is never interrupted from here; the animator's own transitions must leave it.
			forceTransitionAnimation = false;
		}
		
		//Special case for: if you're dying, don't step to the start of the dying anim if you're already in it (caused by how hits can forcefully queue up death reaction from the damageable soul)
		if( desiredAnimState == dyingStateHash && curAnimState == deadStateHash )
		{
			forceTransitionAnimation = false;
		}
	}
	//special case: if we're transitioning TO this state, don't re-force it
	if( animatorObj.IsInTransition( baseLayerIndex ) )
	{
		int nextState = animatorObj.GetNextAnimatorStateInfo( baseLayerIndex ).nameHash;
		if( nextState == desiredAnimState )
		{
			forceTransitionAnimation = false;
		}
	}
	if( forceTransitionAnimation == true )
	{
		try
		{
			//crossfade the animation in this long, forced to always have the same transition length
			float secondsToFade = Mathf.Clamp( AnimFadeTime / animatorObj.GetCurrentAnimatorStateInfo( baseLayerIndex ).length, 0, 1 );
			animatorObj.CrossFade( desiredAnimState, secondsToFade );
		}
		catch( UnityException uE )
		{
			//This means that our dying animation is in a weird state somehow. Just call back and try it without the unique state so we'll at LEAST die with the base dead animation
			UpdateAnimationState( true );
		}
	}
	{
		// A fresh random value is set every frame for animator transitions to branch on.
		animatorObj.SetFloat( animRandomValueParam, Random.value );
	}
	
	return true;
}

public void StateChanged( )
{
}

public void Jumping( )
{
	// Jump and land play immediately, bypassing the crossfade rules in UpdateAnimationState.
	animatorObj.Play( jumpStateHash );
	PlayEffect( "Jump" );
}

public void JumpLanded( )
{
	animatorObj.Play( landStateHash );
	PlayEffect( "Land" );
}

public void Damaged( )
{
	AudioSourceEx.PlayClipAtPointModulated( painSound, this.gameObject.transform.position );
}

public void Died( )
{
	AudioSourceEx.PlayClipAtPointModulated( painSound, this.gameObject.transform.position );
}

public void Surprised( )
{
	// Surprised only queues the reaction; it is applied on the next animation update.
	queuedReaction = ReactionAnims.Surprised;
}
}
