using UnityEngine;

public class SideScrollingWalkMovement : SideScrollingMovement
{
	/// <summary>
	/// Jump input keeps adding upward velocity for at most this long after takeoff, measured by the
	/// airborne time.
	/// </summary>
	private const float JumpExtensionTime = 0.2f;
	private const float JumpFromFallTime = 0.03f;
	
	public bool canJump = true;
	public float InitialJumpVelocity = 25f * 2f;
	public float ExtraJumpVelocityPerSecond = 25f * 2f;
	
	private bool jumpingReachedApex = false;
	protected WalkSoul walkSoulComp;
	
	/// <summary>
	/// Reports not grounded while rising in a jump, even when the base check says grounded, unless
	/// the caller asks to ignore jumping.
	/// </summary>
	public override bool IsGrounded(bool ignoreAirbornWindow = false, bool ignoreJumping = false)
	{
		bool grounded = base.IsGrounded(ignoreAirbornWindow, ignoreJumping);
		
		if (!ignoreJumping && IsJumping() && !jumpingReachedApex)
		{
			grounded = false; // Jumping up hasn't registered as falling yet, don't treat it as grounded.
		}
		
		return grounded;
	}
	
	public bool IsJumping()
	{
		return walkSoulComp.IsJumping;
	}
	
	public override void Awake()
	{
		base.Awake();
		
		walkSoulComp = (WalkSoul)sideScrollSoulComp;
	}
	
	/// <summary>
	/// Clears the held jump input as well, so the same press cannot start or extend another jump.
	/// </summary>
	public void CancelJump()
	{
		if (!walkSoulComp.IsJumping)
			return;
		
		moveInput.y = 0f;
		walkSoulComp.IsJumping = false;
		SendMessage("JumpCancelled", SendMessageOptions.DontRequireReceiver);
	}
	
	public void SetJumpDuck(float newJumpDuck)
	{
		if (!walkSoulComp.IsMoveStunned)
		{
			moveInput.y = newJumpDuck;
		}
		else
		{
			moveInput.y = 0f;
		}
	}
	
	public void SetMovement(float newMoveInput)
	{
		if (!walkSoulComp.IsMoveStunned)
		{
			if (newMoveInput > 0f)
			{
				lastMoveDir = 1f;
			}
			else if (newMoveInput < 0f)
			{
				lastMoveDir = -1f;
			}
			
			moveInput.x = newMoveInput;
		}
		else
		{
			moveInput.x = 0f;
		}
	}
	
	/// <summary>
	/// Order matters: the apex is detected first, then stun and teleport clear jump input, then the
	/// jump starts or extends.
	/// </summary>
	protected virtual void UpdateJumping(float deltaTime)
	{
		// The apex counts as reached on the first frame vertical velocity is zero or below, and it
		// is reported once per jump.
		if (IsJumping() && !jumpingReachedApex && curSideVelocity.y <= 0f)
		{
			jumpingReachedApex = true;
			SendMessage("JumpReachedApex", SendMessageOptions.DontRequireReceiver);
		}

        if (walkSoulComp.IsMoveStunned)
        {
            moveInput.y = 0f;
        }

        if (curTeleportTarget != null)
        {
            moveInput.y = 0f;
        }
		
		if (canJump && moveInput.y > 0f)
		{
			if (IsGrounded( false, false ) && !IsJumping())
			{
				curSideVelocity.y = InitialJumpVelocity;
				SendMessage("Jumping", SendMessageOptions.DontRequireReceiver);
			}
			else if (IsJumping())
			{
				// Extension is capped at the window. Example: with 0.18s airborne and a 0.05s
				// frame, only 0.02s of extra velocity is added and the input is cleared.
				if (walkSoulComp.AirbornTime < JumpExtensionTime)
				{
					float effectTime = deltaTime;
					
					if (walkSoulComp.AirbornTime + deltaTime > JumpExtensionTime)
					{
						effectTime = JumpExtensionTime - walkSoulComp.AirbornTime;
						moveInput.y = 0f;
					}
					
					curSideVelocity.y += ExtraJumpVelocityPerSecond * effectTime;
				}
				else
				{
					moveInput.y = 0f;
				}
			}
			else if (walkSoulComp.AirbornTime < 0.13f)
			{
				// Allow the player to jump if they haven't been airborn for long.
				curSideVelocity.y = InitialJumpVelocity;
				SendMessage("Jumping", SendMessageOptions.DontRequireReceiver);
			}
		}
	}
	
	/// <summary>
	/// Jump is updated before the base movement, so a new jump velocity is in place before the base
	/// step uses it.
	/// </summary>
	protected override void UpdateMovement(float deltaTime)
	{
		UpdateJumping(deltaTime);
		
		base.UpdateMovement(deltaTime);
		
		// moveInput.x scales both the acceleration and the speed cap. Example: input 0.5 caps
		// speed at half of MaxRunningSpeed.
		float changeInVelocity = (moveInput.x * MoveVelocityPerSecond) * (deltaTime);
		
		float maxAllowedSpeed = MaxRunningSpeed;
		
		if (moveInput.x > 0f) // Player is trying to move right.
		{	
			if (curSideVelocity.x < maxAllowedSpeed * moveInput.x) // If they're less than max running speed, increase in the direction they're running.
			{
				// Don't allow velocity to exceed the max.
				if (curSideVelocity.x + changeInVelocity > (maxAllowedSpeed * moveInput.x))
				{
					changeInVelocity = ((maxAllowedSpeed * moveInput.x) - curSideVelocity.x);
				}
			}
			else // If they're over max running speed, stop allowing them to increase velocity.
			{
				changeInVelocity = 0f;
			}
		}
		else if (moveInput.x < 0f) // Player is trying to move left.
		{
			if (curSideVelocity.x > (maxAllowedSpeed * moveInput.x)) // If they're less than max running speed, increase in the direction they're running.
			{
				// Don't allow velocity to exceed the max.
				if (curSideVelocity.x + changeInVelocity < (maxAllowedSpeed * moveInput.x))
				{
					changeInVelocity = ((maxAllowedSpeed * moveInput.x) - curSideVelocity.x);
				}
			}
			else // If they're over max running speed, stop allowing them to increase velocity.
			{
				changeInVelocity = 0f;
			}
		}
		else // If not appling force, cancel out any change for this frame.
		{
			// Actual dampening uses "Horizontal Dampening" options.
			changeInVelocity = 0f;
		}
		
		bool allowHorizontalDampening = false;
		if (changeInVelocity != 0f)
		{
			curSideVelocity.x += changeInVelocity;
			// Allow velocity to be dampened if we're switching direction ongoing.
			if ( ( (curSideVelocity.x > 0f) && (changeInVelocity < 0f) ) || ( (curSideVelocity.x < 0f) && (changeInVelocity > 0f) ) )
			{
				allowHorizontalDampening = true;
			}
		}
		else if (!walkSoulComp.IsMoveStunned || walkSoulComp.IsGrounded)
		{
			allowHorizontalDampening = true;
		}
		
		// Velocity before dampening and clamping, kept for the assist blend below.
		float origXVelocity = curSideVelocity.x;
		
		// The ground or air rate is also reused for vertical dampening and for the over-speed
		// clamp.
		float horizontalDampeningDominantVel = HorizontalDampeningGroundVelocity * deltaTime;
		if (!IsGrounded( false, false ))
		{
			horizontalDampeningDominantVel = HorizontalDampeningAirVelocity * deltaTime;
		}
		
		// Dampen horizontal velocity if we're not applying movement in that direction or moving too fast.
		if (allowHorizontalDampening && (curSideVelocity.x != 0f))
		{
			if (curSideVelocity.x > 0f)
			{
				curSideVelocity.x -= horizontalDampeningDominantVel;
				if (curSideVelocity.x < 0f)
				{
					curSideVelocity.x = 0f;
				}
			}
			else
			{
				curSideVelocity.x += horizontalDampeningDominantVel;
				if (curSideVelocity.x > 0f)
				{
					curSideVelocity.x = 0f;
				}
			}
		}
		
		// Dampen vertical velocity if we're not in a gravity affected state.
		if (!IsGravityAffected() && (curSideVelocity.y != 0f))
		{
			if (curSideVelocity.y > 0f)
			{
				curSideVelocity.y -= horizontalDampeningDominantVel;
				if (curSideVelocity.y < 0f)
				{
					curSideVelocity.y = 0f;
				}
			}
			else
			{
				curSideVelocity.y += horizontalDampeningDominantVel;
				if (curSideVelocity.y > 0f)
				{
					curSideVelocity.y = 0f;
				}
			}
		}
		
		// Clamp to max running speed to allow fast hitstun recovery
		if (curSideVelocity.x > maxAllowedSpeed)
		{
			curSideVelocity.x -= horizontalDampeningDominantVel;
			if (curSideVelocity.x < maxAllowedSpeed)
			{
				curSideVelocity.x = maxAllowedSpeed;
			}
		}
		else if (curSideVelocity.x < -maxAllowedSpeed)
		{
			curSideVelocity.x += horizontalDampeningDominantVel;
			if (curSideVelocity.x > -maxAllowedSpeed)
			{
				curSideVelocity.x = -maxAllowedSpeed;
			}
		}
		
		// Prevent the move from actually increasing velocity this frame, it's only aim assistive.
		float assistPercent = CurMoveAssistivePercentage.x;
		if (assistPercent > 0f)
		{
			curSideVelocity.x = Mathf.Lerp(curSideVelocity.x, origXVelocity, assistPercent);
		}
	}
	
	protected override void ApplyMovement(float deltaTime)
	{
		base.ApplyMovement(deltaTime);
		
		// Landing is reported on any grounded frame while the jump flag is set. JumpLanded clears
		// the flag, so it fires once.
		if (IsGrounded() && IsJumping())
		{
			SendMessage("JumpLanded", SendMessageOptions.DontRequireReceiver);
		}
	}

    protected override void SetCurTeleport(TeleportTarget newTeleportTarget)
    {
        base.SetCurTeleport(newTeleportTarget);
        CancelJump();
    }
	
	/// <summary>
	/// Runs through SendMessage from this object, so it resets the apex and airborne time for every
	/// jump start.
	/// </summary>
	private void Jumping()
	{
		jumpingReachedApex = false;
		walkSoulComp.IsJumping = true;
		walkSoulComp.AirbornTime = 0f;
	}
	
	private void JumpLanded()
	{
		if (moveInput.y > 0f)
		{
			moveInput.y = 0f;
		}
		walkSoulComp.IsJumping = false;
	}
}
