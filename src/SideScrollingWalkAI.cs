using UnityEngine;

public class SideScrollingWalkAI : SideScrollingAI
{
	protected WalkSoul walkSoulComp;
	protected SideScrollingWalkMovement walkMovementComp;
	
	public SideScrollingWalkAI()
	{
	}
	
	public bool IsJumping { get { return walkSoulComp.IsJumping; } }
	
	public override void Awake()
	{
		base.Awake();
		
		// The casts expect a WalkSoul and a SideScrollingWalkMovement on the same object; other
		// types throw here.
		walkSoulComp = (WalkSoul)soulComp;
		walkMovementComp = (SideScrollingWalkMovement)movementComp;
	}
	
	public override void Update()
	{
		base.Update();
		
		//Make sure we're not still in movement or duck if we just died.
		if(walkSoulComp.CurHealth <= 0)
		{
			walkMovementComp.SetMovement(0);
			walkMovementComp.SetJumpDuck(0);
		}
	}
	
	public void StartJump()
	{
		walkMovementComp.SetJumpDuck(1);
	}
	
	public void StopJump()
	{
		walkMovementComp.SetJumpDuck(0);
	}
	
	public void SetMovement(float moveDir)
	{
		walkMovementComp.SetMovement(moveDir);
	}
	
	public override bool WasShot (GameObject shooterObj, Vector3 bulletVelocity, BulletManager.AmmoType shotByAmmoType, float shotAmmoIntensity)
	{
		bool wasShot = base.WasShot (shooterObj, bulletVelocity, shotByAmmoType, shotAmmoIntensity);
		
		if (!wasShot)
			return false;
		
		//If the player got shot, it's time to make them bounce back, and not pure perpendicular at that
		//We check if the bullet is going up vs. going on the plane.
		bulletVelocity.Normalize();
		Vector3 bounceDir;
		// A mostly vertical shot pushes along the negative forward axis instead of sideways; both
		// cases then get the same upward 45 degree lift.
		if (Mathf.Abs(Vector3.Dot(bulletVelocity, Vector3.up)) > 0.8f)
		{
			bounceDir = -movementComp.CurSideScrollingForward; //The z-axis is normal to our side scrolling plane
		}
		else
		{
			if (Vector3.Dot(bulletVelocity, movementComp.CurSideScrollingRight) > 0f)
				bounceDir = movementComp.CurSideScrollingRight;
			else
				bounceDir = -movementComp.CurSideScrollingRight; //Go left
		}
		
		bounceDir.y += 1f;
		bounceDir.Normalize();
		movementComp.Set3DVelocity(bounceDir * BounceWhenShotForce);
		
		return true;
	}
}
