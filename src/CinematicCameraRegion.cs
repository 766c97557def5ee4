/*
 * A camera region that, when no camera name is set, uses a directly assigned camera object instead
 * of a lookup, with the same Camera-component check and optional disable as the base. Activation
 * registers it as a cinematic camera keyed by this region's game object, not as a gameplay camera.
 */
using UnityEngine;

[AddComponentMenu("Regions/Cameras/Cinematic Camera")]
public class CinematicCameraRegion : CameraRegion
{
	public GameObject cinematicCameraObj;
	
	public override void InitializeCamera()
	{
		if (string.IsNullOrEmpty(cameraName))
		{
			targetCamera = cinematicCameraObj;

			if (targetCamera != null)
			{
				Camera cameraComp = targetCamera.GetComponent<Camera>();
				
				if (cameraComp == null)
				{
					targetCamera = null;
					DebugConsole.LogError("Error - CinematicCameraRegion '" + gameObject.name + "' targetted at object with no Camera component. Clearing reference, results will be inconsistent.");
				}
				else
				{
					if (disableTargetCameraOnLoad)
					{
						targetCamera.SetActive(false);
					}
				}
			}
		}
		else
		{
			//base call should just look it up
			base.InitializeCamera();
		}
	}
	
	public override void ActivateCamera(GameObject source)
	{
		if (targetCamera == null)
		{
			return;
		}
		
		CameraManager.AddCinematicCamera(gameObject, targetCamera);
	}
	
	public override void DeactivateCamera(GameObject source)
	{
		if (targetCamera == null)
		{
			return;
		}
		
		CameraManager.RemoveCinematicCamera(gameObject, targetCamera);
	}
}
