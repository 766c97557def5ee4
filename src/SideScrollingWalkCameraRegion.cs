/*
 * Configures a side-scrolling walk camera: its offset and angles relative to the side-scrolling
 * plane, vertical limits measured from this region's height, and left and right limits along the
 * path. The camera must carry a SideScrollingWalkCamera. Activating the region points that camera
 * at the source object before registering it.
 */
using UnityEngine;

[AddComponentMenu("Regions/Cameras/Side Scrolling Walk Camera")]
public class SideScrollingWalkCameraRegion : CameraRegion
{
	public bool maxYEnabled = false;
	public float maxRelativeY = 0.0f;

	public bool leftLimitEnabled = false;
	public float leftLimit = 0.0f;

	public bool rightLimitEnabled = false;
	public float rightLimit = 0.0f;

	public bool minYEnabled = true;
	public float minRelativeY = 12.0f;

	public Vector3 relativeCameraOffset = new Vector3(0.0f, 0.0f, -30.0f);
	public Vector3 relativeCameraEulers = new Vector3(0.0f, 0.0f, 0.0f);

	public float MinY
	{
		get
		{
			// World-space limit; with the default of 12 and the region at Y 3, the camera stays at
			// or above Y 15.
			return minRelativeY + transform.position.y;
		}
	}

	public float MaxY
	{
		get
		{
			return maxRelativeY + transform.position.y;
		}
	}

	public override void InitializeCamera()
	{
		base.InitializeCamera();

		if (targetCamera != null)
		{
			SideScrollingWalkCamera swc = targetCamera.GetComponent<SideScrollingWalkCamera>();

			if (swc == null)
			{
				targetCamera = null;
				DebugConsole.LogError("Error - SideScrollingWalkCamera '" + gameObject.name + "' targetted at object with no SideScrollingWalkCamera component. Clearing reference, results will be inconsistent.");
			}
		}
	}


	public override void ActivateCamera(GameObject source)
	{
		if (targetCamera == null)
		{
			DebugConsole.LogError("Error: Camera region '" + gameObject.name + "' unable to locate camera by name of '" + cameraName + "'. Activation failed.\n");
			return;
		}

		SideScrollingWalkCamera swc = targetCamera.GetComponent<SideScrollingWalkCamera>();

		if (swc == null)
		{
			DebugConsole.LogError("Error - SideScrollingWalkCamera '" + gameObject.name + "' was somehow still pointed at an object with no SideScrollingWalkCamera component at activation. Results will be very inconsistent.");
			return;
		}

		swc.SetTargetObject(source);

		base.ActivateCamera(source);
	}

	public Vector3 ClampToLeftRightLimits(Vector3 posToClamp, Vector3 pathingRightVec)
	{
		Vector3 retVal = posToClamp;

		if (leftLimitEnabled)
		{
			// Places a limit line leftLimit units left of this region along the path's right
			// vector, with its inward direction pointing right. A position behind the line is
			// pushed back onto it along that direction.
			Vector3 lineRightPoint = gameObject.transform.position - (pathingRightVec * leftLimit);

			Vector3 lineRightVector = gameObject.transform.position - lineRightPoint;
			lineRightVector.Normalize();

			// Near zero the subtraction gives no usable direction, so the line sits at the
			// region's origin facing right. A negative limit is flipped so that inward stays
			// rightward.
			if (Mathf.Abs(leftLimit) < ConstantsManager.fMin)
			{
				lineRightPoint = gameObject.transform.position;
				lineRightVector = pathingRightVec;
			}
			else if (leftLimit < 0.0f)
			{
				lineRightVector = -lineRightVector;
			}
			
			Vector3 posToLinePoint = posToClamp - lineRightPoint;

			float rightDot = Vector3.Dot(lineRightVector, posToLinePoint);

			if (rightDot < 0.0f)
			{
				// With a position 2 units left of the line, the dot is -2 and the position is
				// pushed 2 units right.
				retVal = retVal - lineRightVector * rightDot;
			}
		}

		if (rightLimitEnabled)
		{
			// Mirror of the left case: the line lies rightLimit units right along the path, and
			// its inward direction always points left.
			Vector3 lineLeftPoint = gameObject.transform.position + (pathingRightVec * rightLimit);

			Vector3 lineLeftVector = gameObject.transform.position - lineLeftPoint;
			lineLeftVector.Normalize();
			
			if (Mathf.Abs(rightLimit) < ConstantsManager.fMin)
			{
				lineLeftPoint = gameObject.transform.position;
				lineLeftVector = -pathingRightVec;
			}
			else if (rightLimit < 0.0f)
			{
				lineLeftVector = -lineLeftVector;
			}
			
			Vector3 posToLinePoint = posToClamp - lineLeftPoint;

			float leftDot = Vector3.Dot(lineLeftVector, posToLinePoint);

			if (leftDot < 0.0f)
			{
				retVal = retVal - lineLeftVector * leftDot;
			}
		}

		return retVal;
	}
}
