using UnityEngine;

/// <summary>
/// Timed cinematic camera that registers itself, optionally with a zone chunk, for as long as it
/// stays spawned.
/// </summary>
public class TimedCinematicCamera : AutoDespawnTimed
{
	private bool isAdded = false;
	
	public string zoneChunkName = null;
	
	//For perf reasons, don't want to check to see if we should skip
	//blending EVERY frame.  This is only used when a cutscene
	//is "skipped"
	public bool skipBlends = false;

	public override void OnSpawned()
	{
		base.OnSpawned();

		// Pooled reuse resets state so the next spawn registers again.
		isAdded = false;
		
		zoneChunkName = null;
	}

	public override void OnDespawned()
	{
		base.OnDespawned();

		DeactivateCamera();
	}

	public override void Update()
	{
		//I can't set the camera in Start() so just
		//set it as soon as possible without causing flicker.
		if (isAdded == false)
		{
			ActivateCamera();
		}

		base.Update();
	}

	private void ActivateCamera()
	{
		CameraManager.AddCinematicCamera(gameObject, gameObject);
		
		if (zoneChunkName != null)
		{
			ZoneChunkManager.ActivateChunk(gameObject, zoneChunkName, false);
		}
		
		// Skipping on both add and remove makes the cut in and out of a skipped cutscene instant.
		if (skipBlends == true)
		{
			CameraManager.SkipNextBlend();
		}
		
		isAdded = true;
	}

	private void DeactivateCamera()
	{
		CameraManager.RemoveCinematicCamera(gameObject, gameObject);
		
		if (zoneChunkName != null)
		{
			ZoneChunkManager.DeactivateChunk(gameObject, zoneChunkName, false);
		}
		
		if (skipBlends == true)
		{
			CameraManager.SkipNextBlend();
		}
	}
}
