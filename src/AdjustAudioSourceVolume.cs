/*
 * Sets the assigned AudioSource's volume once, at Start, to the global SoundManager sounds volume.
 */
using UnityEngine;

public class AdjustAudioSourceVolume : MonoBehaviour
{
	///////////////////////////////////////////////////////////////////////////
//member data and functions
	public AudioSource targetAudioSource;
	
	private void Start()
	{
		targetAudioSource.volume = SoundManager.SoundsVolume;
	}
}
