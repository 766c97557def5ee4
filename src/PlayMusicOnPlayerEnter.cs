/*
 * Switches the music track when the player enters, optionally making it the new default, and can
 * return to the default track on exit.
 */
using UnityEngine;

[AddComponentMenu("Regions/Play Music On Player Enter")]
public class PlayMusicOnPlayerEnter : PlayerSensitiveRegion
{
	public SoundManager.MusicTracks musicTrack = SoundManager.MusicTracks.None;
	public bool changeDefaultMusicOnEnter = false;
	public bool defaultMusicOnExit = false;
	
	public override void OnPlayerEnter( SideScrollingPlayerAI enteringPlayerAIComp )
	{
		base.OnPlayerEnter( enteringPlayerAIComp );
		
		// None means entering changes no music at all.
		if ( musicTrack != SoundManager.MusicTracks.None )
		{
			SoundManager.PlayMusic( musicTrack );
			if ( changeDefaultMusicOnEnter )
			{
				SoundManager.DefaultMusic = musicTrack;
			}
		}
	}
	
	public override void OnPlayerExit( SideScrollingPlayerAI exitingPlayerAIComp )
	{
		base.OnPlayerExit( exitingPlayerAIComp );
		
		if ( defaultMusicOnExit )
		{
			// Uses whatever default is current at exit, which this or another region may have
			// changed on enter.
			SoundManager.PlayMusicRandomized( SoundManager.DefaultMusic );
		}
	}
}
