/*
 * Follows a target that has side-scrolling movement. Each Update it reads the regions the target
 * is in, starts a blend when that set changes and picks up the current walk camera region's
 * settings. It then computes a target position and rotation averaged over all overlapping regions
 * before base Update moves the camera. With no target, or no current side-scrolling region, the
 * camera is left where it is.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Cameras/Side Scrolling Walk Camera")]
public class SideScrollingWalkCamera : BaseCamera
{
	private GameObject targetObject = null;
	private SideScrollingWalkMovement targetSideScrollingComp = null;
	
	private List<SideScrollingRegion> targetSideScrollingRegions = new List<SideScrollingRegion>();

	private SideScrollingWalkCameraRegion walkCameraRegion = null;

	/// <summary>
	/// Expects a non-null object, because GetComponent is called on it directly.
	/// </summary>
	public void SetTargetObject(GameObject newObject)
	{
		targetObject = newObject;
		targetSideScrollingComp = targetObject.GetComponent<SideScrollingWalkMovement>();
		
		// On failure both are cleared, so Update follows nothing.
		if (!targetSideScrollingComp)
		{
			targetSideScrollingComp = null;
			
			print("Error - SideScrollingCamera '" + gameObject.name + "' was targetted at object '" + targetObject.name + "', which has no SideScrollingWolfMovement component. Call failed.");
			targetObject = null;
			return;
		}
	}
	
	public GameObject GetTargetObject()
	{
		return targetObject;
	}
	
	public override void Awake()
	{
		base.Awake();
	}
	
	public override void Update()
	{
		if (!targetObject)
		{
			return;
		}
		
		// Returning before base Update also freezes any blend in progress until the target is
		// inside a region again.
		if (!UpdateSideScrollingRegions())
		{
			return;
		}
		
		CameraRegion curCameraRegion = CameraManager.GetCurrentCameraRegion();

		// Keeps the last walk camera region seen, so when another region type becomes current the
		// stored settings stay in place.
		SideScrollingWalkCameraRegion swcRegion = curCameraRegion as SideScrollingWalkCameraRegion;
		if (swcRegion != null)
		{
			walkCameraRegion = swcRegion;
		}
		
		UpdateRelativePosition();
		UpdateRelativeRotation();

		base.Update();
	}
		
	private bool UpdateSideScrollingRegions()
	{
		List<SideScrollingRegion> curRegions = targetSideScrollingComp.GetCurSideScrollingRegions();

		if (curRegions.Count < 1)
		{
			//We're currently not within a side-scrolling region!
			return false;
		}

		bool changed = false;
		
		// Compared by count and then by order, so the same regions in a new order also count as a
		// change.
		if (curRegions.Count != targetSideScrollingRegions.Count)
		{
			changed = true;
		}
		
		if (!changed)
		{
			for (int i=0;i<curRegions.Count;i++)
			{
				if (curRegions[i] != targetSideScrollingRegions[i])
				{
					changed = true;
					break;
				}
			}
		}
		
		if (changed)
		{
			targetSideScrollingRegions.Clear();
			
			for (int i=0;i<curRegions.Count;i++)
			{
				targetSideScrollingRegions.Add(curRegions[i]);
			}	

			// Records the camera's current pose; base Update later in this frame turns it into a
			// timed blend toward the newly computed target.
			if (IsBlending() == false)
			{
				ShouldBlendFrom(gameObject.transform.position, gameObject.transform.rotation);
			}
		}
		
		return true;		
	}
	
	private void UpdateRelativePosition()
	{
		if (walkCameraRegion == null)
		{
			return;
		}
		
		Vector3 newPos = Vector3.zero;
		
		//Loop through all overlapping regions
		for (int i=0;i<targetSideScrollingRegions.Count;i++)
		{
			SideScrollingRegion curRegion = targetSideScrollingRegions[i];
			
			// The negated normal, flattened to horizontal, gives a rotation that turns the
			// configured offset into world space for this region.
			Vector3 regionNormal = -curRegion.GetSideScrollingNormal();
			
			//Flatten to XZ
			regionNormal.y = 0.0f;
			regionNormal.Normalize();

			Quaternion regionRotation = Quaternion.LookRotation(regionNormal);

			//Get the camera's configured offset in the form of a vector where (0,0,1) is equal to 
			//the region's normal..
			Vector3 relCamOffsetVec = walkCameraRegion.relativeCameraOffset;

			Vector3 rotatedOffsetVec = regionRotation*relCamOffsetVec;

			Vector3 combinedPos = rotatedOffsetVec + targetObject.transform.position;

			//OK, by this point, combinedPos should be where they WANT to be,
			//modulo any clamps.
			float minYDif = 0.0f;
			// Only one clamp applies, and min is checked first, so if min lies above max the min
			// limit wins.
			if (walkCameraRegion.minYEnabled && combinedPos.y < walkCameraRegion.MinY)
			{
				minYDif = walkCameraRegion.MinY - combinedPos.y;
			}
			else if (walkCameraRegion.maxYEnabled && combinedPos.y > walkCameraRegion.MaxY)
			{
				minYDif = walkCameraRegion.MaxY - combinedPos.y;
			}

			combinedPos.y += minYDif;

			combinedPos = walkCameraRegion.ClampToLeftRightLimits(combinedPos, curRegion.GetSideScrollingRight());
			
			if (i == 0)
			{
				newPos = combinedPos;
			}
			else
			{
				newPos += combinedPos;
			}
		}
		
		// Average over the regions; two regions giving X 10 and X 20 yield X 15.
		newPos /= targetSideScrollingRegions.Count;

		targetPos = newPos;
	}
	
	private void UpdateRelativeRotation()
	{
		if (walkCameraRegion == null)
		{
			return;
		}
		
		Quaternion newRot = Quaternion.identity;

		//Loop through all overlapping regions
		for (int i=0;i<targetSideScrollingRegions.Count;i++)
		{
			SideScrollingRegion curRegion = targetSideScrollingRegions[i];
			
			Vector3 regionNormal = -curRegion.GetSideScrollingNormal();

			//Flatten to XZ
			regionNormal.y = 0.0f;
			regionNormal.Normalize();

			Quaternion regionRotation = Quaternion.LookRotation(regionNormal);

			Quaternion curCamRotation = Quaternion.identity;

			bool facingRight = targetSideScrollingComp.IsFacingRight();
			if (facingRight)
			{
				curCamRotation = Quaternion.Euler(walkCameraRegion.relativeCameraEulers);
			}
			else
			{
				Vector3 offsetRotEuler = walkCameraRegion.relativeCameraEulers;
				// Mirrors the yaw when the target faces left, so the camera angle flips sideways
				// with it.
				offsetRotEuler.y = -offsetRotEuler.y;
				curCamRotation = Quaternion.Euler(offsetRotEuler);
			}

			Quaternion combinedRot = regionRotation*curCamRotation;

			if (i == 0)
			{
				newRot = combinedRot;
			}
			else
			{
				// The halfway slerp weights later regions more; with three regions the last gets
				// half and the first two a quarter each.
				newRot = Quaternion.Slerp(newRot, combinedRot, 0.5f);
			}		
		}
		
		targetRot = newRot;
	}
}
