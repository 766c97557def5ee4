using UnityEngine;

/// <summary>
/// Plays random sounds from a set at random intervals.
/// The volume of the playing sound flickers up and down as Time passes
/// </summary>
[AddComponentMenu("Utility/Lights/Sound Flicker")]
public class SoundFlicker : MonoBehaviour
{
	// Animation Parameters
	public float soundFlickerRange = 0.1f;
	public float flickerPerSecondMin = 4.0f; //higher number = faster transition
	public float flickerPerSecondMax = 20.0f; //higher number = faster transition
	protected float curFlickerDirection = 1.0f;
	protected float curFlickerSpeed = 1.0f;
	private float baseSoundVolume = 0.0f;
	protected float curFlicker = 0.0f; //-1 to 1 range of influence

	public float timeBetweenSoundsMin;
	public float timeBetweenSoundsMax;
	public bool letSoundsOverlap = false;
	public AudioClip[] soundsToEmit;
	private AudioSource curEmittedSound;
	private float timeToNextSound = 0.0f;

	public virtual void OnSpawned()
	{
		// Setting -1 hits the lower bound on the first step, which picks a random speed and
		// reverses direction.
		curFlicker = -1; //this is a little lie to make us snap
		UpdateFlicker( 0 );
	}
	
	public virtual void OnDespawned()
	{
	}

	public virtual void OnEnable()
	{
	}
	
	public virtual void OnDisable()
	{
		if( curEmittedSound != null )
		{
			curEmittedSound.Stop();
			curEmittedSound = null;
		}
	}
	
	public virtual void Start()
	{
		curFlicker = -1; //this is a little lie to make us snap
		UpdateFlicker( 0 );
	}

	// Update is called once per frame
	public virtual void Update()
	{
		float deltaTime = Time.deltaTime * ConstantsManager.WorldTimeScale;
		
		UpdateFlicker( deltaTime );
	}
	
	protected virtual void UpdateFlicker( float deltaTime )
	{
		//update flicker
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
			// Speed is doubled because a full sweep covers 2 units, from -1 to 1.
			curFlickerSpeed = Random.Range( flickerPerSecondMin * 2.0f, flickerPerSecondMax * 2.0f );
		}
		
		
		//update emitter
		//see if we should emit sounds
		timeToNextSound -= deltaTime;
		if( timeToNextSound <= 0 )
		{
			timeToNextSound = 0.0f;
		}
		
		// A pooled source gone inactive has ended our sound and may next play another one.
		if( curEmittedSound != null && curEmittedSound.gameObject.activeInHierarchy == false )
		{
			curEmittedSound = null;
		}
		
		// Without overlap, a new sound starts only after the previous pooled source is inactive.
		if( curEmittedSound == null || curEmittedSound.gameObject.activeInHierarchy == false || letSoundsOverlap == true )
		{
			if( soundsToEmit != null && soundsToEmit.Length > 0 && timeToNextSound == 0.0f )
			{
				curEmittedSound = null;
				AudioClip soundToPlay = soundsToEmit[Random.Range( 0, soundsToEmit.Length )];
				if( soundToPlay != null )
				{
					curEmittedSound = AudioSourceEx.PlayClipAtPoint( soundToPlay, gameObject.transform.position );
					if( curEmittedSound != null )
					{
						// The stored base volume excludes the master volume so the flicker can
						// reapply it each frame.
						baseSoundVolume = curEmittedSound.volume / SoundManager.SoundsVolume;
					}
				}
				
				//repick look up time for sounds
				timeToNextSound = Random.Range( timeBetweenSoundsMin, timeBetweenSoundsMax );
			}
		}
		
		if( curEmittedSound != null )
		{
			// Flicker moves the volume by up to ±soundFlickerRange around the base and never goes
			// below zero.
			curEmittedSound.volume = Mathf.Max( ( baseSoundVolume + curFlicker * soundFlickerRange ) * SoundManager.SoundsVolume, 0 );
		}
	}
}
