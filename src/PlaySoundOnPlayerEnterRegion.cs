/*
 * Plays one clip from a list at this object's position when the player enters, picking at random
 * when there are several.
 */
using UnityEngine;

[AddComponentMenu("Regions/Play Sound On Player Enter")]
public class PlaySoundOnPlayerEnterRegion : PlayerSensitiveRegion
{
	public AudioClip[] soundsToPlay = null;

	public override void OnPlayerEnter( SideScrollingPlayerAI enteringPlayerAIComp )
	{
		base.OnPlayerEnter( enteringPlayerAIComp );

		if ( soundsToPlay == null || soundsToPlay.Length == 0 )
		{
			return;
		}
		AudioClip clipToPlay = soundsToPlay[0];

		if ( soundsToPlay.Length > 1 )
		{
			// The integer overload excludes the maximum, so three clips give 0, 1 or 2.
			int pickI = Random.Range( 0, soundsToPlay.Length );
			clipToPlay = soundsToPlay[pickI];
		}

		// A null entry in the list results in silence.
		if ( clipToPlay != null )
		{
			AudioSourceEx.PlayClipAtPointModulated( clipToPlay, gameObject.transform.position, 0.95f, 1f, 0.95f, 1f, 10, 500, false );
		}
	}
}
