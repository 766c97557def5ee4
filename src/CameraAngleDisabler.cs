using System;
using UnityEngine;
using PathologicalGames;

/// <summary>
/// Disables an object from being rendered if the camera is at a certain angle to it
/// </summary>
public class CameraAngleDisabler : MonoBehaviour 
{
	//Private contants
	const float CameraYCutoff = 0.9f;	//After this going left/right doesn't matter
	
	//Publics
	public GameObject objectToDisable;
	public float angleCutoffFactor = 0.2f;		//From 0 to 1, where 0 is "always same" and 1 is "always off"
	
	//Updates
	void Update()
	{
		GameObject cameraObj = CameraManager.GetCurrentCamera();
		if (cameraObj == null)
			return;
		
		Vector3 curCamDir = cameraObj.transform.forward;
		// For near-vertical views the object keeps whatever active state it last had.
		if (Mathf.Abs(curCamDir.y) > CameraYCutoff)	//If we're looking too far up or down
		{
			return;
		}
		curCamDir.y = 0.0f;
		curCamDir.Normalize();
		
		//Now let's compare the two directions
		bool showObject = true;
		// Only the camera direction is flattened. The object's forward is used as is.
		float compAngleDot = Vector3.Dot(curCamDir, gameObject.transform.forward);
		if (compAngleDot < 0.0f)	//Behind something
		{
			showObject = true;
		}
		else
		{
			//Any angle less than x turns off
			compAngleDot = 1.0f - compAngleDot;
			// The object hides when the camera looks nearly along its forward. With a factor of
			// 0.2, a dot product above 0.8 (within about 37 degrees) hides it.
			if (compAngleDot < angleCutoffFactor)
			{
				showObject = false;
			}
			else
			{
				showObject = true;
			}
		}
		
		// SetActive is called only when the state actually changes.
		if (objectToDisable != null && objectToDisable.activeSelf != showObject)
		{
			objectToDisable.SetActive(showObject);
		}
	}
}
