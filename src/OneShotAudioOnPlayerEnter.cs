/*
 * Plays a clip at this object's position with randomised volume, pitch and range when the player
 * enters. A named global flag can gate playback, and with ignorePlayerLocation that gate also
 * drives a timed loop from FixedUpdate. playOnlyOnce records playback in a global flag and
 * deactivates the object.
 */
using UnityEngine;

public class OneShotAudioOnPlayerEnter : PlayerSensitiveRegion
{
	private const float IgnorePlayerLocationLoopDelay = 1f;

	public AudioClip audioToPlay = null;
	public Vector2 volMinMax = new Vector2( 0.95f, 1f );
	public Vector2 pitchMinMax = new Vector2( 0.95f, 1f );
	public Vector2 rangeMinMax = new Vector2( 10, 500 );
	public string blockingFlag = null;

	public bool ignorePlayerLocation = false;
	public bool playOnlyOnce = false;
	
	/// <summary>
	/// Accumulates world-scaled fixed time toward the one-second loop delay.
	/// </summary>
	private float ignorePlayerLocationTimer = 0f;

	public override void FixedUpdate()
	{
		base.FixedUpdate();

		// The loop runs only with a gating flag name set; at world scale 0.5 it plays every two
		// real seconds.
		if ( ignorePlayerLocation && blockingFlag != null && blockingFlag.Length > 0 )
		{
			float deltaTime = Time.fixedDeltaTime * ConstantsManager.WorldTimeScale;
			ignorePlayerLocationTimer += deltaTime;
			if (ignorePlayerLocationTimer >= IgnorePlayerLocationLoopDelay)
			{
				PlayOneShotSound();
				ignorePlayerLocationTimer = 0f;
			}
		}
	}

	public override void OnPlayerEnter( SideScrollingPlayerAI enteringPlayerAIComp )
	{
		base.OnPlayerEnter( enteringPlayerAIComp );
		PlayOneShotSound();
	}
	
	private void PlayOneShotSound()
	{
		if ( audioToPlay != null )
		{
			// The key joins the object name and clip name, so two regions sharing both share one
			// played record.
			string prefName = "One Shot Audio: " + gameObject.name + audioToPlay.name;
			
			bool playSound = true;
			
			// Returns unless the named flag is above zero, before the played-once record is even
			// read.
			if (blockingFlag != null && blockingFlag.Length > 0 && PersistenceManager.GetGlobalFlag( blockingFlag ) <= 0)
			{
				// NOTE: If there's a flag set to block this, return immediately, don't even evaluate if it's been played before.
				return;
			}
			
			if ( playOnlyOnce && PersistenceManager.GetGlobalFlag( prefName ) > 0 )
			{
				playSound = false;
			}

			if ( playSound )
			{
				AudioSourceEx.PlayClipAtPointModulated( audioToPlay, gameObject.transform.position, volMinMax.x, volMinMax.y, pitchMinMax.x, pitchMinMax.y, rangeMinMax.x, rangeMinMax.y, false );
			
				if (playOnlyOnce)
				{
					PersistenceManager.SetGlobalFlag( prefName, 1 );
				}
			}

			// Deactivates even when playback was skipped because it had already played.
			if ( playOnlyOnce )
			{
				gameObject.SetActive( false );
			}
		}
	}
}
