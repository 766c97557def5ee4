/*
 * Flight movement for a side-scroller, built on SideScrollingMovement. SetMovement stores the
 * input, and UpdateMovement adds it to curSideVelocity each step. It then splits the current
 * velocity against the input direction, dampens the sideways and backwards parts, and caps the
 * forward part at MaxFlyingSpeed. Finally it blends back toward the undamped velocity by
 * CurMoveAssistivePercentage. Gravity stays off while the FlySoul has health.
 */
using UnityEngine;

public class SideScrollingFlyMovement : SideScrollingMovement
{
    public float MaxFlyingSpeed = 80.0f;
    public float FlyingDampeningGroundVelocity = 10.0f;
    public float FlyingDampeningAirVelocity = 1.0f;

    protected FlySoul flySoulComp;

    public override bool IsGravityAffected()
    {
        // while we're in this movement type (flight), don't apply gravity if we have life left
        if (flySoulComp.CurHealth > 0) return false;

        // Once health is zero or below, the base class decides.
        return base.IsGravityAffected();
    }

    public override void Awake()
    {
        base.Awake();

        // Read after base.Awake; the cast throws if sideScrollSoulComp is a soul of another type.
        flySoulComp = (FlySoul)this.sideScrollSoulComp;
    }

    public void SetMovement(Vector2 newMoveInput)
    {
        // While stunned, input is replaced by zero and lastMoveDir keeps its old value.
        if (!flySoulComp.IsMoveStunned)
        {
            // A zero x leaves lastMoveDir unchanged, so it always holds the last nonzero
            // horizontal direction.
            if (newMoveInput.x > 0)
            {
                lastMoveDir = 1.0f;
            }
            else if (newMoveInput.x < 0)
            {
                lastMoveDir = -1.0f;
            }

            moveInput = newMoveInput;
        }
        else
        {
            moveInput = Vector2.zero;
        }
    }

    protected override void UpdateMovement(float deltaTime)
    {
        base.UpdateMovement(deltaTime);

        // account for input
        Vector2 moveChange = (moveInput * MoveVelocityPerSecond * deltaTime);
        curSideVelocity += moveChange;

        // account for move assist
        Vector2 unassistedVelocity = curSideVelocity;

        // velocity is the unit input direction, or zero when there is no input.
        Vector2 velocity = moveChange;
        velocity.Normalize();

        if (flySoulComp.IsMoveStunned)
        {
            velocity.x = 0;
            // While stunned, the steps below treat straight down as the input direction.
            velocity.y = -1;
        }

        Vector2 camForward = curSideVelocity;
        camForward.Normalize();

        Vector3 velocityTemp = Vector3.zero;
        velocityTemp.x = velocity.x;
        velocityTemp.y = velocity.y;

        Vector3 camForwardTemp = Vector3.zero;
        camForwardTemp.x = camForward.x;
        camForwardTemp.y = camForward.y;

        Vector3 horzRotAxis = Vector3.Cross(camForwardTemp, velocityTemp);
        horzRotAxis.Normalize();

        // cross(velocity, cross(camForward, velocity)) is the part of camForward perpendicular to
        // the input. After normalizing, it points along the sideways part of the current motion.
        // When the two are parallel, it is zero.
        horzRotAxis = Vector3.Cross(velocityTemp, horzRotAxis);

        Vector2 rotatedHorzAxis = Vector2.zero;
        rotatedHorzAxis.x = horzRotAxis.x;
        rotatedHorzAxis.y = horzRotAxis.y;
        rotatedHorzAxis.Normalize();

        // calculate and dampen sideways velocity
        Vector2 sidewaysVelocity = Vector2.Dot(rotatedHorzAxis, camForward) * curSideVelocity.magnitude * rotatedHorzAxis;
        if (velocity.magnitude < ConstantsManager.fMin) 
        {
            // With no input direction, all of the velocity counts as sideways, so it all decays.
            sidewaysVelocity = curSideVelocity;
            rotatedHorzAxis = sidewaysVelocity;
            rotatedHorzAxis.Normalize();
        }

        // Example: an air rate of 1 at a deltaTime of 0.02 takes off 0.02 per step.
        float dampening = FlyingDampeningAirVelocity * deltaTime;
        if (IsGrounded())
        {
            dampening = FlyingDampeningGroundVelocity * deltaTime;
        }

        // Parts no larger than one step's dampening are removed exactly rather than overshooting
        // past zero.
        if (sidewaysVelocity.magnitude > dampening)
        {
            curSideVelocity -= dampening * rotatedHorzAxis;
        }
        else
        {
            curSideVelocity -= sidewaysVelocity;
        }

        // backwards
        Vector2 backwardsVelocity = Vector2.zero;
        // Only velocity pointing against the input counts as backwards.
        if (Vector2.Dot(-velocity, camForward) > 0.0f)
        {
            backwardsVelocity = Vector2.Dot(-velocity, camForward) * curSideVelocity.magnitude * (-velocity);
        }
        if (backwardsVelocity.magnitude > dampening)
        {
            curSideVelocity -= dampening * (-velocity);
        }
        else
        {
            curSideVelocity -= backwardsVelocity;
        }

        // cap forward
        Vector2 forwardsVelocity = Vector2.zero;
        if (Vector2.Dot(velocity, camForward) > 0.0f)
        {
            forwardsVelocity = Vector2.Dot(velocity, camForward) * curSideVelocity.magnitude * velocity;
        }
        // With MaxFlyingSpeed 80 and dampening 0.02, a forward speed of 100 loses 0.02 per step. A
        // speed of 80.01 is clamped to exactly 80.
        if (forwardsVelocity.magnitude > MaxFlyingSpeed + dampening) // chosen semi-arbitrarily
        {
            curSideVelocity -= dampening * velocity;
        }
        else if (forwardsVelocity.magnitude > MaxFlyingSpeed)
        {
            curSideVelocity -= velocity * (forwardsVelocity.magnitude - MaxFlyingSpeed);
        }

        // inc dec diag is all moot, just compress velocity towards un-assisted velocity
        if (CurMoveAssistivePercentage.x > 0)
        {
            // At 1 the result is the undamped velocity from after input was added, and at 0 it is
            // fully assisted.
            curSideVelocity.x = Mathf.Lerp(curSideVelocity.x, unassistedVelocity.x, CurMoveAssistivePercentage.x);
        }

        if (CurMoveAssistivePercentage.y > 0)
        {
            curSideVelocity.y = Mathf.Lerp(curSideVelocity.y, unassistedVelocity.y, CurMoveAssistivePercentage.y);
        }
    }
}
