/*
 * Plays a clip at a world position on an audio object spawned from SoundManager's generic pool,
 * optionally replacing the caller's settings with per-clip tweak settings looked up by clip name.
 * PlayClipAtPoint does the spawning and setup. PlayClipAtPointModulated picks a random volume and
 * pitch within ranges, then hands them to PlayClipAtPoint. Either method returns null when a
 * tweaked sound lies beyond its cutoff distance from the current listener, or when no pooled
 * source can be had.
 */
using UnityEngine;

public class AudioSourceEx
{
public static AudioSource PlayClipAtPoint( AudioClip clip, Vector3 pos, float volume = 1.0f, float pitch = 1.0f, float disMin = 10.0f, float disMax = 500.0f, bool overrideTweakSettings = false )
{
	if( overrideTweakSettings == false )
	{
		//see if this has a tweaked volume
		SoundManager.SoundTweakSetting tweakSetting = SoundManager.GetTweaksForSound( clip.name );
		if( tweakSetting != null )
		{
			//check to make sure the sound would be valid to distance-wise to play
			if( SoundManager.CurAudioListener != null )
			{
				Vector3 distanceVector = SoundManager.CurAudioListener.gameObject.transform.position - pos;
				// Sounds farther than disCutoff from the listener are never spawned; with no
				// listener the check is skipped.
				if( distanceVector.magnitude > tweakSetting.disCutoff )
				{
					return null;
				}
			}
			
			// With tweaks, the fixed midpoint of each range is used; for example, volMin 0.6 and
			// volMax 1.0 give 0.8.
			volume = tweakSetting.volMin + ( tweakSetting.volMax - tweakSetting.volMin ) / 2.0f;
			pitch = tweakSetting.pitchMin + ( tweakSetting.pitchMax - tweakSetting.pitchMin ) / 2.0f;
			disMin = tweakSetting.disMin;
			disMax = tweakSetting.disMax;
		}
	}
	
	AudioSource atAudioSource = null;
	//spawn it from its pool
	if( SoundManager.GenericSoundPool != null )
	{
		Transform newSpawn = SoundManager.GenericSoundPool.Spawn( SoundManager.GenericSoundPrefab );
		if( newSpawn != null )
		{
			atAudioSource = newSpawn.gameObject.GetComponent<AudioSource>();
		}
	}
	// Null covers both a missing pool and a failed spawn, so callers must check the result.
	if( atAudioSource == null )
	{
		return null;
	}
	
	if( SoundManager.SoundDebugEnabled == true )
	{
		DebugConsole.Log( "Playing sound: '" + clip.name + "' at: (" + pos.x + ", " + pos.y + ", " + pos.z + "), vol: " + volume + ", pitch: " + pitch + ", between distances: (" + disMin + ", " + disMax + ")" );
	}
	
	atAudioSource.transform.position = pos;
	atAudioSource.clip = clip;
	atAudioSource.Play ();
	// The stored volume already includes the global multiplier; SoundFlicker divides it back out
	// to get its base volume.
	atAudioSource.volume = volume * SoundManager.SoundsVolume;
	atAudioSource.pitch = pitch;
	atAudioSource.minDistance = disMin;
	atAudioSource.maxDistance = disMax;
	return atAudioSource;
}

//play the sound, with a volume between volMin and volMax
public static AudioSource PlayClipAtPointModulated( AudioClip clip, Vector3 pos, float volMin = 0.95f, float volMax = 1.00f, float pitchMin = 0.95f, float pitchMax = 1.00f, float disMin = 10.0f, float disMax = 500.0f, bool overrideTweakSettings = false )
{
	// Returning here keeps clip.name below from being read on a null clip.
	if( clip == null )
	{
		return null;
	}
	
	if( overrideTweakSettings == false )
	{
		//see if this has a tweaked volume
		SoundManager.SoundTweakSetting tweakSetting = SoundManager.GetTweaksForSound( clip.name );
		if( tweakSetting != null )
		{
			//check to make sure the sound would be valid to distance-wise to play
			if( SoundManager.CurAudioListener != null )
			{
				Vector3 distanceVector = SoundManager.CurAudioListener.gameObject.transform.position - pos;
				if( distanceVector.magnitude > tweakSetting.disCutoff )
				{
					return null;
				}
			}
			
			volMin = tweakSetting.volMin;
			volMax = tweakSetting.volMax;
			pitchMin = tweakSetting.pitchMin;
			pitchMax = tweakSetting.pitchMax;
			disMin = tweakSetting.disMin;
			disMax = tweakSetting.disMax;
			// Marks the tweaks as applied, so PlayClipAtPoint repeats neither the distance check
			// nor the midpoint substitution that would discard the random picks.
			overrideTweakSettings = true;
		}
	}
	
	// Float Random.Range includes both ends, so with the defaults the volume falls between 0.95
	// and 1.0.
	return PlayClipAtPoint( clip, pos, Random.Range( volMin, volMax ), Random.Range( pitchMin, pitchMax ), disMin, disMax, overrideTweakSettings );
}
}
