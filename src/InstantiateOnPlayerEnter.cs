/*
 * Spawns a copy of a prefab when the player enters, optionally snapping it under a parent, and
 * plays an optional sound.
 */
using UnityEngine;

[AddComponentMenu("Regions/Instantiate On Player Enter")]
public class InstantiateOnPlayerEnter : PlayerSensitiveRegion
{
	public GameObject thingToSpawn = null;
	public GameObject spawnParent = null;
	public AudioSource optionalAudio = null;

	public override void OnPlayerEnter( SideScrollingPlayerAI enteringPlayerAIComp )
	{
		base.OnPlayerEnter( enteringPlayerAIComp );
		if ( thingToSpawn != null )
		{
			GameObject newObj = Instantiate( thingToSpawn ) as GameObject;
			// Without a parent the clone keeps the prefab's own transform; with one it is
			// reparented and its local position, rotation and scale are reset, so it sits exactly
			// at the parent.
			if ( spawnParent != null )
			{
				newObj.transform.parent = spawnParent.transform;
				newObj.transform.localPosition = Vector3.zero;
				newObj.transform.localScale = Vector3.one;
				newObj.transform.localRotation = Quaternion.identity;
			}
		}
		
		// The sound plays even when nothing was spawned.
		if ( optionalAudio != null )
		{
			optionalAudio.Play();
		}
	}
}
