/*
 * Points a hand object along the AI's local aim direction and mirrors the hand's local position
 * when the mover changes facing. Awake stores the hand's authored local position as the
 * right-facing offset. Update turns the aim vector into degrees, applies them as a rotation about
 * the local X axis, and swaps between that offset and its mirror.
 */
using UnityEngine;

public class SideScrollingWalkAimingHandAnimation : MonoBehaviour
{
	///////////////////////////////////////////////////////////////////////////
//member data and functions

private const float minAngleToRotate = 1f;
private const float degsPerSecToRotate = 180f; 
public SideScrollingWalkMovement moveComp;
public SideScrollingWalkAI aiComp;
public GameObject activeHandObj;
private bool hasAimAngle = false;
private float curAimAngle = 0f;
private float targetAimAngle;
private Vector3 rightFacingHandOffset;

/// <summary>
/// Starts true to match the stored offset, so a character first seen facing left is mirrored on
/// that update.
/// </summary>
private bool isRightFacing = true;

private void Awake()
{
	if( activeHandObj != null )
	{
		rightFacingHandOffset = activeHandObj.transform.localPosition;
	}
}

private void Update()
{
	if( aiComp == null || activeHandObj == null )
	{
		return;
	}
	
	// A near-zero aim vector keeps the last target, so the hand holds its pose; for example,
	// direction (0, 1) gives Atan2(-1, 0) = -90 degrees.
	if( Mathf.Abs( aiComp.LocalAimDirection.x ) > ConstantsManager.fMin ||
		Mathf.Abs( aiComp.LocalAimDirection.y ) > ConstantsManager.fMin )
	{
		//Rotate the hand to face the target
		targetAimAngle = Mathf.Atan2( -aiComp.LocalAimDirection.y, aiComp.LocalAimDirection.x );
		targetAimAngle *= Mathf.Rad2Deg;
	}
	
	// The rotation is only rewritten on the first frame or when the angle moves more than
	// minAngleToRotate.
	if( hasAimAngle == false || Mathf.Abs( curAimAngle - targetAimAngle ) > minAngleToRotate )
	{
		if( hasAimAngle == false )
		{
			curAimAngle = targetAimAngle;
			hasAimAngle = true;
		}
		
			curAimAngle = targetAimAngle;
		
		Quaternion deflectAsRot = Quaternion.Euler( new Vector3( curAimAngle, 0f, 0f ) );
		activeHandObj.transform.localRotation = deflectAsRot;
	}
	if( moveComp != null )
	{
		if( moveComp.IsFacingRight() != isRightFacing )
		{
			//flip him
			isRightFacing = !isRightFacing;
			if( isRightFacing == true )
			{
				activeHandObj.transform.localPosition = rightFacingHandOffset;
			}
			else
			{
				// For example, offset (0.3, 0.5, 0.1) becomes (-0.3, 0.5, -0.1).
				Vector3 newPos = rightFacingHandOffset;
				newPos.x = -newPos.x;
				newPos.z = -newPos.z;
				activeHandObj.transform.localPosition = newPos;
			}
		}
	}
}
}
