using UnityEngine;
using PathologicalGames;

/// <summary>
/// Rotates this object to always face the camera
/// </summary>
public class CameraFacing : MonoBehaviour 
{
	public Quaternion rotationOffset = Quaternion.Euler(0.0f, 0.0f, 0.0f);	//Global relative rotation offset
	
	//Updates
	void Update()
	{
		if (GUIManager.MainWorldCamera == null)
			return;
		
		Transform camTransform = GUIManager.MainWorldCamera.transform;
		
		// This copies the camera's rotation instead of aiming at it. The offset applies in the
		// camera's local frame.
		transform.rotation = camTransform.rotation * rotationOffset;
	}
}
