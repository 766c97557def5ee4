/*
 * Looks up a shared camera by name on Start and again on pooled respawn. Activating or
 * deactivating the region adds that camera to or removes it from the camera manager's gameplay
 * cameras. A target without a Camera component is dropped, and after that activation and
 * deactivation do nothing.
 */
using UnityEngine;

[AddComponentMenu("Regions/Cameras/Default Camera")]
public class CameraRegion : MonoBehaviour
{
	public string cameraName;
	public bool disableTargetCameraOnLoad = false;
	
	protected GameObject targetCamera = null;
	
	public virtual void Start()
	{
		InitializeCamera();
	}
	
	public void OnSpawned()
	{
		InitializeCamera();
	}
	
	public virtual void InitializeCamera()
	{
		targetCamera = CameraManager.GetSharedCamera(cameraName);
		
		if (targetCamera != null)
		{
			Camera cameraComp = targetCamera.GetComponent<Camera>();
			
			if (cameraComp == null)
			{
				targetCamera = null;
				DebugConsole.LogError("Error - CameraRegion '" + gameObject.name + "' targetted at object with no Camera component. Clearing reference, results will be inconsistent.");
			}
			else
			{
				if (disableTargetCameraOnLoad)
				{
					// The camera is only hidden here; this class never re-enables it.
					targetCamera.SetActive(false);
				}
			}
		}
	}
	
	public virtual void ActivateCamera(GameObject source)
	{
		if (targetCamera == null)
		{
			return;
		}

		CameraManager.AddGameplayCamera(this, targetCamera);
	}
	
	public virtual void DeactivateCamera(GameObject source)
	{
		if (targetCamera == null)
		{
			return;
		}
		
		CameraManager.RemoveGameplayCamera(this, targetCamera);
	}
}
