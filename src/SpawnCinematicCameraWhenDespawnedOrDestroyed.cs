/*
 * When the object is despawned or destroyed, asks CameraManager for a temporary cinematic camera
 * of cameraType at the last recorded position and rotation, with cameraLifetime.
 */
using UnityEngine;

public class SpawnCinematicCameraWhenDespawnedOrDestroyed : WhenDespawnedOrDestroyed 
{
	public string cameraType;
	public float cameraLifetime = 5.0f;
	
	protected override void DespawnedOrDestroyed()
	{
		base.DespawnedOrDestroyed();
		
		CameraManager.GetTemporaryCinematicCamera(cameraType, lastValidPos, lastValidRot, cameraLifetime, false, null);
	}
}
