/*
 * Walking character state: a jumping flag and a running check. Running needs both AI and movement
 * components and counts a walk teleport as running. Otherwise it requires horizontal input, no
 * move stun and ground contact.
 */
using UnityEngine;


public class WalkSoul : SideScrollSoul
{
	public SideScrollingWalkMovement 	movementComp;
	public SideScrollingWalkAI 			aiComp;

	
	bool	isJumping = false;
	
	
	public bool IsJumping
	{
		get
		{
			return isJumping;
		}
		
		set
		{
			if(isJumping != value)
			{	
				isJumping = value;
			}
		}
	}

	
	public bool IsRunning
	{
		get
		{
			if(aiComp == null)
				return false;
			
			if(movementComp == null)
				return false;
			
			if(movementComp.IsTeleporting(TeleportTarget.TeleportType.Walk))
				return true;
			
			if(movementComp.MoveInput.x == 0)
				return false;
			
			if(IsMoveStunned)
				return false;
			
			if(IsGrounded == false)
				return false;
			
			return true;
		}
	}
}
