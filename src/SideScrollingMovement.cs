/*
 * Moves a character controller along 2D side-scrolling paths that are laid out as planes in 3D
 * space, with velocity kept as (x along the current path's right, y vertical). Trigger callbacks
 * and Update keep lists of the path regions, speed-affecting regions, up/down teleport regions and
 * fall-through platforms the character is inside. Each physics step runs gravity, input gating,
 * clamping and resistance, then applying movement, in that order. Applying movement picks the
 * active path plane, pulls the character back toward it, and either follows the active teleport
 * target chain or moves by velocity. It then turns the character and updates grounded and airborne
 * state on the attached soul.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

public class SideScrollingMovement : MonoBehaviour
{
	/// <summary>
	/// Grace window in seconds: IsGrounded still reports true this long after leaving the ground,
	/// and FallThroughPlatform passes the same value as the fall-through duration.
	/// </summary>
	protected const float AirbornGroundedExtensionTime = 0.10f; 

    /// <summary>
    /// x is speed along curSideScrollingRight and y is world vertical speed; it is changed by
    /// gravity, bounces, clamping and resistance.
    /// </summary>
    protected Vector2 curSideVelocity;
    /// <summary>
    /// Summed push from active MoveSpeedAffectingRegions, rebuilt from zero on every ApplyMovement
    /// and added on top of curSideVelocity when moving.
    /// </summary>
    protected Vector2 curParentVelocity;
    /// <summary>
    /// Result of the last controllerComp.Move, read by IsGrounded to test for ground below.
    /// </summary>
    protected CollisionFlags lastCollisionFlags;
    /// <summary>
    /// Set by ClearTriggerTracking; the next SideScrollingRegion entered empties the list before
    /// being added, then this is reset.
    /// </summary>
    protected bool replaceAllPathingRegionsWithNextFound;
    /// <summary>
    /// Set by ApplyBounce so the move stun it applies is lifted on the first step IsGrounded()
    /// reports true.
    /// </summary>
    protected bool clearMoveStunOnTouchdown;

    public SideScrollSoul sideScrollSoulComp;
    public CharacterController controllerComp;

    /// <summary>
    /// Set only through SetGravityAffected and checked before the per-step gravity flag, so an
    /// external disable overrides region effects.
    /// </summary>
    private bool externallyGravityDisabled;

    /// <summary>
    /// Seconds spent on the current teleport target; SetCurTeleport resets it to 0, which also
    /// marks the first step on a new target.
    /// </summary>
    protected float curTeleportTime;
    protected TeleportTarget curTeleportTarget;
    protected float curTeleportDistance;
    protected Quaternion curTeleportStartRot;

    public bool isControllable = true;

    public float maxTurnSpeed = 360.0f;
	public float minTurnSpeed = 0.0f;

    public float minTurnSpeedAngle = 5f;

    public float maxTurnSpeedAngle = 45f;
    
    protected Vector2 moveInput = new Vector3(0.0f, 0.0f);
    public Vector2 MoveInput { get { return moveInput; } }

    public bool orientToMovement = true;

    /// <summary>
    /// Sign of facing along the path: positive means right, so CurSideScrollingForward is right or
    /// its negation.
    /// </summary>
    protected float lastMoveDir = 1;

    public Vector3 CurSideScrollingForward { get { return curSideScrollingRight * lastMoveDir; } }
    public Vector3 CurSideScrollingRight { get { return curSideScrollingRight; } }
    protected List<SideScrollingRegion> curSideScrollingRegions = new List<SideScrollingRegion>();
    protected Vector3 curSideScrollingRight = Vector3.zero;
    protected Vector3 lastSideScrollingRight = Vector3.zero;
    protected Vector3 curSideScrollingNormal = Vector3.zero;
    protected Vector3 lastSideScrollingNormal = Vector3.zero;

    protected List<MoveSpeedAffectingRegion> curMoveAffectingRegions = new List<MoveSpeedAffectingRegion>();
    protected List<UpDownTeleportRegion> curUpDownTeleportRegions = new List<UpDownTeleportRegion>();
    protected List<FallThroughPlatform> curFallThroughPlatforms = new List<FallThroughPlatform>();

    public float HorizontalDampeningGroundVelocity = 10f;
    public float HorizontalDampeningAirVelocity = 1f;
    public float MoveVelocityPerSecond = 10f;
    public float MaxRunningSpeed = 20f;

    /// <summary>
    /// Takes the largest resistance per axis across active regions, not a sum: regions (0.2, 0.5)
    /// and (0.4, 0.1) give (0.4, 0.5); with none it is (0, 0).
    /// </summary>
    public Vector2 CurMoveResistivePercentage { 
        get {
            Vector2 moveRes = new Vector2(0.0f, 0.0f);

            foreach (MoveSpeedAffectingRegion region in curMoveAffectingRegions) {
                    
                if (region == null || !region.IsActive)
                        continue;

                if (moveRes.x < region.moveResistivePercentage.x)
                {
                    moveRes.x = region.moveResistivePercentage.x;
                }
                if (moveRes.y < region.moveResistivePercentage.y)
                {
                    moveRes.y = region.moveResistivePercentage.y;
                }
            }

            return moveRes;
        } 
    }

    /// <summary>
    /// Same per-axis maximum as the resistive value, over each region's assistive percentage.
    /// </summary>
    public Vector2 CurMoveAssistivePercentage { 
        get {
            Vector2 moveAsst = new Vector2(0.0f, 0.0f);

            foreach (MoveSpeedAffectingRegion region in curMoveAffectingRegions) {
                    
                if (region == null || !region.IsActive)
                        continue;

                if (moveAsst.x < region.moveAssistivePercentage.x)
                {
                    moveAsst.x = region.moveAssistivePercentage.x;
                }
                if (moveAsst.y < region.moveAssistivePercentage.y)
                {
                    moveAsst.y = region.moveAssistivePercentage.y;
                }
            }

            return moveAsst;
        }
    }

    public Vector2 MaxSideVelocity { 
        get { return ConstantsManager.MaxSideVelocity; } 
    }

	/// <summary>
	/// Ground below from the last Move counts as grounded; with ignoreAirbornWindow false, less
	/// than 0.10 s of airborne time also counts, so jumps stay possible just after walking off a
	/// ledge.
	/// </summary>
	public virtual bool IsGrounded(bool ignoreAirbornWindow = false, bool ignoreJumping = false) {
        
		
		bool result = ((lastCollisionFlags & CollisionFlags.Below) != CollisionFlags.None ? true : false);
		if (!ignoreAirbornWindow && !result && sideScrollSoulComp.AirbornTime < AirbornGroundedExtensionTime)
		{
			result = true;
		}

        return result;
	}
	
	private bool isGravityAffected = true;
    /// <summary>
    /// isGravityAffected is rebuilt in ApplyMovement, which runs after UpdateGravity, so gravity in
    /// a step uses the previous step's region result.
    /// </summary>
    public virtual bool IsGravityAffected() { 

        if (externallyGravityDisabled) {
            return false;
        }

        return isGravityAffected; 
    }

    public virtual void SetGravityAffected(bool newGrav) { 
        externallyGravityDisabled = !newGrav; 
    }

    /// <summary>
    /// A zero direction counts as facing left.
    /// </summary>
    public bool IsFacingRight()
    {
        if (lastMoveDir > 0.0f)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Only true while a teleport of exactly the given type is active.
    /// </summary>
    public bool IsTeleporting(TeleportTarget.TeleportType teleportType) { 

        if (curTeleportTarget != null && curTeleportTarget.teleportType == teleportType)
        {
            return true;
        }

        return false;
    }

    public List<SideScrollingRegion> GetCurSideScrollingRegions() { return this.curSideScrollingRegions; }
    public List<UpDownTeleportRegion> GetCurUpDownTeleportRegions() { return this.curUpDownTeleportRegions; }
    /// <summary>
    /// True while inside at least one fall-through platform trigger.
    /// </summary>
    public bool CanFallThroughPlatform {
        get {
            if (curFallThroughPlatforms.Count > 0) { return true; }
            else { return false; }
        }
    }

    //-----

    public void ApplyBounce(Vector2 bounceVel)
    {
        // Stuns and marks the stun for clearing on the next grounded step; the bounce adds to the
        // current velocity rather than replacing it.
        sideScrollSoulComp.IsMoveStunned = true;
        clearMoveStunOnTouchdown = true;
        curSideVelocity += bounceVel;
    }

    public Vector2 GetSideVelocity() { return curSideVelocity; }

    /// <summary>
    /// Maps side velocity into world space: x = 2 with right (0, 0, 1) and y = 1 gives (0, 1, 2).
    /// </summary>
    public Vector3 Get3DVelocity() {

        Vector3 vel = new Vector3(0.0f, curSideVelocity.y, 0.0f);
        vel += curSideScrollingRight * curSideVelocity.x;
        return vel;
    }

	/// <summary>
	/// Velocity plus region push, the same total that drives ApplyMovement outside teleports.
	/// </summary>
	public Vector2 GetTotalSideVelocity() { return curSideVelocity + curParentVelocity; }
	
    public Vector3 GetTotal3DVelocity() {

        Vector3 vel = new Vector3(0.0f, curSideVelocity.y + curParentVelocity.y, 0.0f);
        vel += curSideScrollingRight * (curSideVelocity.x + curParentVelocity.x);
        return vel;
    }

    public void SetSideVelocity(Vector2 newVel) { this.curSideVelocity = newVel; }

    /// <summary>
    /// Projects a world velocity onto the path: (3, 1, 4) with right (0, 0, 1) becomes (4, 1); any
    /// part along the path normal is dropped.
    /// </summary>
    public void Set3DVelocity(Vector3 newVel) { 

        Vector2 vel;
        vel.y = newVel.y;
        vel.x = Vector3.Dot(newVel, curSideScrollingRight);

        this.curSideVelocity = vel; 
    }

    /// <summary>
	/// This tells any fall through platforms the player is currently standing on to let 
    /// the player phase through them, well, before immediately reverting to let them land
    /// back on the platform.
    /// </summary>
	public void FallThroughPlatform() {

        // Each tracked platform gets the controller and the 0.10 s window; with no tracked
        // platforms nothing happens.
        foreach (var platform in curFallThroughPlatforms) {
            platform.LetColliderFallThrough(controllerComp, AirbornGroundedExtensionTime);
        }   
    }

    /// <summary>
    /// Clears all current pathing regions.
    /// </summary>
    /// <param name="delaySideScrollingRegionClearUntilNextValid">Instead of clearing the Side Scrolling Regionbs immediately, will replace them with the next found.</param>
	private void ClearTriggerTracking(bool delaySideScrollingRegionClearUntilNextValid) {        

        // Delaying keeps the current path valid until a new SideScrollingRegion trigger is
        // entered, so the character is never left without a path in between.
        if (delaySideScrollingRegionClearUntilNextValid) {            
            replaceAllPathingRegionsWithNextFound = true;
        }
        else {            
            curSideScrollingRegions.Clear();
        }
    }

    //-----

    public void OnSpawned () {

        // All four lists are emptied so regions from a previous spawn are not carried over.
        curSideScrollingRegions.Clear ();
		curMoveAffectingRegions.Clear ();
		curUpDownTeleportRegions.Clear ();
        curFallThroughPlatforms.Clear();        
    }

    public void OnDespawned () {

        // Cleared again on despawn so stale references are not held while inactive.
        curSideScrollingRegions.Clear ();
		curMoveAffectingRegions.Clear ();
		curUpDownTeleportRegions.Clear ();
        curFallThroughPlatforms.Clear();
    }

    // Use this for initialization
    public virtual void Awake() {

    }

    /// <summary>
    /// Prunes the tracking lists once per frame; each foreach removes at most one stale entry per
    /// list, so several disabled entries take several frames to clear.
    /// </summary>
    void Update() {

        // Clear curSideScrollingRegions of any nulls, and regions that are for some reason disabled
        while ( curSideScrollingRegions.Contains(null) ) {

            curSideScrollingRegions.Remove(null);
            
        }

		// Need to exit the for-statement immediately after removing any element since the list has changed
        foreach ( SideScrollingRegion region in curSideScrollingRegions ) {

            if ( !region.gameObject.activeInHierarchy ) {
                
                curSideScrollingRegions.Remove(region);
                break;
            }
            
        }

        // Clear curMoveAffectingRegions of any nulls, and regions that are for some reason disabled
        while ( curMoveAffectingRegions.Contains(null) ) {

            curMoveAffectingRegions.Remove(null);
            
        }

        // Need to exit the for-statement immediately after removing any element since the list has changed
        foreach ( MoveSpeedAffectingRegion region in curMoveAffectingRegions ) {

			// Speed regions are pruned by their own despawned flag instead of by hierarchy
			// activity.
			if (region.IsDespawned) {
				
                curMoveAffectingRegions.Remove(region);
                break;
            }
            
        }

        // Clear curUpDownTeleportRegions of any nulls, and regions that are for some reason disabled
        while ( curUpDownTeleportRegions.Contains(null) ) {

            curUpDownTeleportRegions.Remove(null);
            
        }

        // Need to exit the for-statement immediately after removing any element since the list has changed
        foreach ( UpDownTeleportRegion region in curUpDownTeleportRegions ) {

            if ( !region.gameObject.activeInHierarchy ) {
                
                curUpDownTeleportRegions.Remove(region);
                break;
            }
            
        }

        // Clear curFallThroughPlatforms of any nulls, and regions that are for some reason disabled
        while ( curFallThroughPlatforms.Contains(null) ) {

            curFallThroughPlatforms.Remove(null);
            
        }

        // Need to exit the for-statement immediately after removing any element since the list has changed
        foreach ( FallThroughPlatform platform in curFallThroughPlatforms ) {

            if ( !platform.gameObject.activeInHierarchy ) {
                
                curFallThroughPlatforms.Remove(platform);
                break;
            }
            
        }
    }
    
	// Physics step
	void FixedUpdate () {

        // Input.ResetInputAxes clears the input axes globally for the frame, not just for this
        // character.
        if (!isControllable) {

            Input.ResetInputAxes();
            
        }
		
		// Physics time scaled by world time: a 0.02 s fixed step at scale 0.5 gives 0.01.
		float deltaTime = Time.fixedDeltaTime * ConstantsManager.WorldTimeScale;
		
        // Order matters: gravity and input gating change velocity, DampenMovement then clamps it,
        // and only ApplyMovement moves the controller.
        UpdateGravity(deltaTime);
        UpdateMovement(deltaTime);
        DampenMovement(deltaTime);
        ApplyMovement(deltaTime);
	}

    /// <summary>
    /// Fly, Climb, Jump and Unique teleports drive position directly, so gravity is not added while
    /// one is active; Walk and Hard still get gravity.
    /// </summary>
    protected virtual void UpdateGravity(float deltaTime) {

        if (curTeleportTarget != null)
        {
            if (curTeleportTarget.teleportType == TeleportTarget.TeleportType.Fly || 
                curTeleportTarget.teleportType == TeleportTarget.TeleportType.Climb ||
                curTeleportTarget.teleportType == TeleportTarget.TeleportType.Jump ||
                curTeleportTarget.teleportType == TeleportTarget.TeleportType.Unique)
            {
                return;
            }
        }

        if (IsGravityAffected()) {
            curSideVelocity.y -= ConstantsManager.CharacterGravityConstant * deltaTime;
        }

        // Uses the strict contact test (no grace window) to stop downward speed from building up
        // while standing.
        if (IsGrounded(true) && curSideVelocity.y < 0)
        {
            curSideVelocity.y = 0;
        }
    }

    /// <summary>
    /// Zeroes the stored input so MoveInput reads no input while stunned or teleporting.
    /// </summary>
    protected virtual void UpdateMovement (float deltaTime) {

        if (sideScrollSoulComp.IsMoveStunned)
        {
            moveInput.x = 0;
            moveInput.y = 0;
        }

        if (curTeleportTarget != null)
        {
            moveInput.x = 0;
            moveInput.y = 0;
        }
    }

    /// <summary>
    /// Clamps each axis to the symmetric range plus or minus MaxSideVelocity.
    /// </summary>
    protected virtual void DampenMovement (float deltaTime) {

		if (curSideVelocity.x < -MaxSideVelocity.x)
		{
			curSideVelocity.x = -MaxSideVelocity.x;
		}
		else if (curSideVelocity.x > MaxSideVelocity.x)
		{
			curSideVelocity.x = MaxSideVelocity.x;
		}

		if (curSideVelocity.y < -MaxSideVelocity.y)
		{
			curSideVelocity.y = -MaxSideVelocity.y;
		}
		else if (curSideVelocity.y > MaxSideVelocity.y)
		{
			curSideVelocity.y = MaxSideVelocity.y;
		}

        Vector2 moveRes = CurMoveResistivePercentage;
        if (moveRes.x > 0.0f || moveRes.y > 0.0f) {

            // Mathf.Lerp clamps its factor to 0..1; x = 10 with resistance 0.25 becomes 7.5. This
            // is applied per physics step, not scaled by deltaTime.
            curSideVelocity.x = Mathf.Lerp(curSideVelocity.x, 0.0f, moveRes.x);
            curSideVelocity.y = Mathf.Lerp(curSideVelocity.y, 0.0f, moveRes.y);
        }
    }

    /// <summary>
    /// Chooses the path plane, computes a pull back toward it, builds the step displacement from
    /// velocity or the active teleport, moves the controller, then updates facing and grounded
    /// state.
    /// </summary>
    protected virtual void ApplyMovement (float deltaTime) {

        // Making the assumption we will never end up with more than one SideScrollingRegion "exclusion zone", so we can safely
        //  ignore, at most, 1  index, which is the SideScrollingRegion exclusion zone.
        SideScrollingRegion curRegion = null;
        // With several regions only the first two are compared; the first is the default.
        if (curSideScrollingRegions.Count == 1)
        {
            curRegion = curSideScrollingRegions[0];
        }
        else if (curSideScrollingRegions.Count >= 2) {

            SideScrollingRegion first = curSideScrollingRegions[0];
            SideScrollingRegion second = curSideScrollingRegions[1];
            curRegion = first;

            float orthDot = Vector3.Dot(first.GetSideScrollingNormal(), second.GetSideScrollingNormal());
            // Normals must differ enough (absolute dot below 0.95) for a choice between planes;
            // nearly parallel planes keep the first.
            if (Mathf.Abs(orthDot) < 0.95f)
            {
                // Compute The two pathing plane lines
                Vector3 firstNormal = first.GetSideScrollingNormal();
                Vector3 firstPoint = first.GetSideScrollingPlaneCenter();

                Vector3 secondNormal = second.GetSideScrollingNormal();
                Vector3 secondPoint = second.GetSideScrollingPlaneCenter();

                // Find the Line of Intersection between both planes
                Vector3 planeLine = new Vector3(0, 0, 0);

                // Now find a Point that intersects the two planes
                Vector3 pointLine = secondPoint - firstPoint;
                float firstCheck = Vector3.Dot(pointLine, firstNormal);
                float secondCheck = Vector3.Dot(pointLine, secondNormal);
                // With perpendicular normals orthDot is 0 and scale reduces to the separation of
                // the two centers measured along the first normal.
                float scale = (firstCheck - (orthDot * secondCheck)) / (1f - (orthDot * orthDot));

                // Final Intersection Point
                planeLine = firstPoint + (scale * firstNormal);

                // Now that we have the Point of Intersection and the Perpendicular Vector, compute a Line of Intersection

                // First, lets see if the player is in front or back
                // Do this by computing the distance between the player and the point on the first plane, then the second plane
                //   and compare the two distances, 
                // The player is standing on the closer plane.
                Vector3 firstPlanePoint = (transform.position - firstPoint);
                float firstPlaneDistance = Vector3.Dot(firstNormal, firstPlanePoint);
                // Projects the character onto the first plane, then measures how far that
                // projection lies from the reference point.
                firstPlanePoint = transform.position - (firstNormal * firstPlaneDistance);
                firstPlanePoint = planeLine - firstPlanePoint;
                firstPlaneDistance = firstPlanePoint.magnitude;

                Vector3 secondPlanePoint = (transform.position - secondPoint);
                float secondPlaneDistance = Vector3.Dot(secondNormal, secondPlanePoint);
                secondPlanePoint = transform.position - (secondNormal * secondPlaneDistance);
                secondPlanePoint = planeLine - secondPlanePoint;
                secondPlaneDistance = secondPlanePoint.magnitude;
                
                // The second plane must be closer by more than the tolerance, so near-equal
                // distances keep the current choice instead of flipping every step.
                if (secondPlaneDistance < firstPlaneDistance - ConstantsManager.PathingPlaneToleranceDistance) {
                    curRegion = second;

                    // Also make tracking list swap order
                    curSideScrollingRegions[0] = second;
                    curSideScrollingRegions[1] = first;
                }

            }
            
        }

        // Check for adjustment forces
        Vector3 correctiveForce = Vector3.zero;
        if (curRegion)
        {
            Vector3 distSpot = transform.position - curRegion.GetSideScrollingPlaneCenter();

            // Signed distance from the plane through the region center; its sign picks the push
            // direction below.
            float planDist = Vector3.Dot(curRegion.GetSideScrollingNormal(), distSpot);
            bool positiveSide = false;
            if (planDist < 0)
            {
                positiveSide = true;
            }
            planDist = Mathf.Abs(planDist);

            if (planDist > ConstantsManager.MinSideScrollingCorrectiveDistance)
            {
                // Maps distance to a 0..1 factor: with min 0.1 and max 0.5, a distance of 0.3
                // gives 0.5 and a force halfway between min and max; Mathf.Lerp clamps, so past
                // max distance the max force is used.
                float forceLerpValue = (planDist - ConstantsManager.MinSideScrollingCorrectiveDistance) / (ConstantsManager.MaxSideScrollingCorrectiveDistance - ConstantsManager.MinSideScrollingCorrectiveDistance);
                forceLerpValue = Mathf.Lerp(ConstantsManager.MinSideScrollingCorrectiveForce, ConstantsManager.MaxSideScrollingCorrectiveForce, forceLerpValue);
               
                // For a positive distance this pushes against the normal, and the flip below
                // covers the negative side, so the force always points back toward the plane.
                correctiveForce = -curRegion.GetSideScrollingNormal() * forceLerpValue;

                if (positiveSide)
                {
                    correctiveForce = -correctiveForce;
                }
            }            
        }

        // Set Global Right
        if (curRegion != null)
        {
            // Stored as last so the axes stay stable after leaving every region.
            curSideScrollingRight = curRegion.GetSideScrollingRight();
            curSideScrollingNormal = curRegion.GetSideScrollingNormal();
            lastSideScrollingRight = curSideScrollingRight;
            lastSideScrollingNormal = curSideScrollingNormal;
        }
        else if (lastSideScrollingRight != Vector3.zero)
        {
            curSideScrollingRight = lastSideScrollingRight;
            curSideScrollingNormal = lastSideScrollingNormal;
        }
        else {
            // Without any region ever seen, the object's own forward is used as the path right and
            // its right as the normal.
            curSideScrollingRight = gameObject.transform.forward;
            curSideScrollingNormal = gameObject.transform.right;
        }

        // Reset curParentVelocities
        curParentVelocity = new Vector2(0.0f, 0.0f);
        // Reset each step so gravity is disabled only while a gravity-disabling region is still
        // active.
        isGravityAffected = true;
        
        // Calculate curParentVelocity
        foreach (MoveSpeedAffectingRegion region in curMoveAffectingRegions) {
                
            if (region == null || !region.IsActive)
                    continue;
                
            curParentVelocity += region.GetRotatedPushForce(curSideScrollingRight, curSideScrollingNormal);

            if (region.disablesGravity)
            {
                isGravityAffected = false;
            }

        }

        // Turn off gravity if we're living large as a spooky ghost panda
        if (gameObject.name == "Emma" && PersistenceManager.GetGlobalFlag("noclip") == 1)
        {
            isGravityAffected = false;
        }

        // Calculate lastMoveDir if moving
        Vector3 move = new Vector3(0.0f, curSideVelocity.y + curParentVelocity.y, 0.0f);
        Vector3 ogMove = move;
        if (curTeleportTarget)
        {
            // Hard teleports move the transform directly this step; the controller still receives
            // the vertical component computed above.
            if (curTeleportTarget.teleportType == TeleportTarget.TeleportType.Hard)
            {
                // Hard snaps at once and hands over to the next target in the same step.
                transform.position = curTeleportTarget.transform.position;
                ogMove = Vector3.zero;

                transform.rotation = curTeleportTarget.transform.rotation;

                // SetCurTeleport also notifies the reached target and resets the teleport timer.
                SetCurTeleport(curTeleportTarget.nextTarget);

                if (curTeleportTarget != null)
                {
                    // Records distance and rotation for the next target at once, because the timer
                    // reset to 0 would otherwise cause them to be recorded on its first step.
                    curTeleportDistance = (curTeleportTarget.transform.position - transform.position).magnitude;
                    curTeleportStartRot = transform.rotation;
                }
            }
            else if (curTeleportTarget.teleportType == TeleportTarget.TeleportType.Walk ||
                     curTeleportTarget.teleportType == TeleportTarget.TeleportType.Fly ||
                     curTeleportTarget.teleportType == TeleportTarget.TeleportType.Climb ||
                     curTeleportTarget.teleportType == TeleportTarget.TeleportType.Jump ||
                     curTeleportTarget.teleportType == TeleportTarget.TeleportType.Unique) {

                Vector3 dir = (curTeleportTarget.transform.position - transform.position);
                // Walk ignores height difference so only horizontal movement is produced toward
                // the target.
                if (curTeleportTarget.teleportType == TeleportTarget.TeleportType.Walk) { dir.y = 0; }
                float mag = dir.magnitude;
                dir.Normalize();

                // On the first step for this target, store the start distance and rotation used
                // for timed speed and facing.
                if (curTeleportTime == 0.0f)
                {
                    curTeleportDistance = mag;
                    curTeleportStartRot = transform.rotation;
                }

                bool nextTeleport = false;
                curTeleportTime += deltaTime;

                if (curTeleportTarget.teleportType == TeleportTarget.TeleportType.Jump &&
                    curTeleportTarget.teleportTime != 0.0f)
                {
                    // Jump uses a downward "gravity config", but still uses the straight forward teleporting for x and z directions

                     float percent = curTeleportTime / curTeleportTarget.teleportTime;

                    // Maps progress 0..1 to 1..-1 and squares it while keeping the sign: t/T =
                    // 0.25 gives -0.5, then 0.5, then 0.25, then 0.25 times jumpStrength; t/T =
                    // 0.5 gives 0 and t/T = 1 gives -jumpStrength.
                    percent -= 0.5f;
                    percent *= 2;

                    percent = -percent;

                    if (percent < 0.0f)
                    {
                        percent *= percent;
                        percent = -percent;
                    }
                    else
                    {
                        percent *= percent;
                    }

                    percent *= curTeleportTarget.jumpStrength;

                    // Set before the distance scaling below, so the vertical arc is scaled
                    // together with the horizontal step.
                    dir.y = percent;
                }
                // Need to stop teletransporting
                if (curTeleportTarget.teleportTime == 0.0f && mag < ConstantsManager.fMin)
                {
                    nextTeleport = true;
                }
                // Teleporting for set time
                else if (curTeleportTarget.teleportTime != 0.0f &&
                         curTeleportTime >= curTeleportTarget.teleportTime)
                {
                    nextTeleport = true;
                }
                // Keep on teleporting
                else if (curTeleportTime < curTeleportTarget.teleportTime ||
                         // or have to at least teleport...
                         (curTeleportTarget.teleportTime == 0.0f && curTeleportTarget.teleportSpeed > 0.0f)
                        )
                {
                    if (curTeleportTarget.teleportTime > 0.0f)
                    {
                        // Constant speed that covers the start distance in teleportTime: distance
                        // 4 over 2 s at 0.02 s steps moves 0.04 per step.
                        dir *= (curTeleportDistance / curTeleportTarget.teleportTime) * deltaTime;
                    }
                    else if (mag > 0.5f)
                    {
                        // Speed-driven steps move only while more than 0.5 units away; closer than
                        // that the step is zero.
                        dir *= curTeleportTarget.teleportSpeed * deltaTime;
                    }
                    else
                    {
                        dir = Vector2.zero;
                    }
                    
                    // Teleports are for the player, so forget all other adjustments and the like...
                    if (curTeleportTarget.teleportType == TeleportTarget.TeleportType.Walk)
                    {
                        // Walk keeps vertical velocity, so gravity still applies; the other types
                        // replace movement entirely.
                        move += dir;
                    }
                    else
                    {
                        move = dir;
                    }
                    
                }
                else
                {
                    DebugConsole.LogWarning("Error: Hit a teleport that had an invalid teleport time AND an invalid teleport speed. It's a teleport to nowhere. Someone call Sarah Palin.");
                    nextTeleport = true;
                }

                // Move to next teleport location if available
                if (nextTeleport)
                {                    
                    // Uses the whole remaining offset so the controller lands on the target this
                    // step.
                    move = curTeleportTarget.transform.position - transform.position;  // snap to position
                    transform.rotation = curTeleportTarget.transform.rotation; // snap to that rotation, don't want to send Emma into a roll

                    SetCurTeleport(curTeleportTarget.nextTarget);

                    // Initializes distance and start rotation for a chained target, as in the Hard
                    // branch.
                    if (curTeleportTarget != null)
                    {
                        curTeleportDistance = (curTeleportTarget.transform.position - transform.position).magnitude;
                        curTeleportStartRot = transform.rotation;
                    }
                }

                // Fix acceleration values...
                move /= deltaTime;
            }
        }
        else 
        {
            // Normal movement: total horizontal speed along the path plus the pull back toward the
            // plane.
            move += curSideScrollingRight * (curSideVelocity.x + curParentVelocity.x);
            move += correctiveForce;
        }

        move *= deltaTime;
        // The returned flags feed IsGrounded on this and later steps.
        lastCollisionFlags = controllerComp.Move(move);
        
        
        // Now make the MoveSpeedAffectingRegion's MovementInRegion as necessary
        foreach (MoveSpeedAffectingRegion region in curMoveAffectingRegions) {
                
            if (region == null || !region.IsActive)
                    continue;
                
            // Regions receive this step's displacement, not a velocity.
            region.MovementInRegion(move); 

        }


        // Face movement vector
        if (curRegion != null && !sideScrollSoulComp.IsMoveStunned && orientToMovement)
        {
            Vector3 tempMoveDir = Vector3.zero;

            if (curTeleportTarget)
            {
                if (curTeleportTarget.teleportType == TeleportTarget.TeleportType.Walk ||
                    curTeleportTarget.teleportType == TeleportTarget.TeleportType.Fly)
                {
                    tempMoveDir = curTeleportTarget.transform.position - gameObject.transform.position;
                    tempMoveDir.y = 0;
                    // When the character is basically on the target, keep the current forward so
                    // LookRotation is not given a zero vector.
                    if (tempMoveDir.magnitude < ConstantsManager.fMin)
                    {
                        tempMoveDir = transform.forward;
                    }
                }
                else if (curTeleportTarget.teleportType == TeleportTarget.TeleportType.Climb)
                {
                    tempMoveDir = new Vector3(0.0f, 0.0f, 1.0f); 
                    // Climbing faces the target's forward axis.
                    tempMoveDir = curTeleportTarget.transform.rotation * tempMoveDir;
                }
                else if (curTeleportTarget.teleportTime != 0.0f)
                {
                    float perc = curTeleportTime / curTeleportTarget.teleportTime;

                    // Squaring eases the turn in: halfway through the teleport time the rotation
                    // is only a quarter of the way to the target.
                    perc *= perc;

                    Quaternion tempRot = Quaternion.Lerp(curTeleportStartRot, curTeleportTarget.gameObject.transform.rotation, perc);

                    tempMoveDir = tempRot * Vector3.forward;
                }
            }
            else if (curSideVelocity.x + curParentVelocity.x != 0.0f)
            {
                // Faces along the path in the stored facing direction, flattened to horizontal.
                tempMoveDir = curRegion.GetSideScrollingRight() * lastMoveDir;
                tempMoveDir.y = 0;
            }

            tempMoveDir.Normalize();

            // Skips turning when no direction was chosen, since a zero vector stays zero after
            // Normalize.
            if (tempMoveDir.sqrMagnitude > 0.0001f)
            {
                float angle = Vector3.Angle(transform.forward, tempMoveDir);
                if (angle > minTurnSpeedAngle)
                {
                    // With defaults (5, 45, 0 to 360), an angle of 25 gives 0.5 and a rate of 180
                    // degrees; RotateTowards applies it per physics step, not per second.
                    float turnLerp = (angle - minTurnSpeedAngle) / (maxTurnSpeedAngle - minTurnSpeedAngle);
                    if (turnLerp > 1f)
                    {
                        turnLerp = 1f;
                    }
                    else if (turnLerp < -1f)
                    {
                        turnLerp = -1f;
                    }

                    turnLerp = Mathf.Lerp(minTurnSpeed, maxTurnSpeed, turnLerp);

                    transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(tempMoveDir), turnLerp);
                }
            }
            
        }

        // Airborne time uses the strict contact test so the grace window in IsGrounded is measured
        // from the real moment of leaving the ground.
        if (!IsGrounded(true, true))
        {
            sideScrollSoulComp.AirbornTime += deltaTime;
        }
        else
        {
            sideScrollSoulComp.AirbornTime = 0;
        }

        // This check includes the grace window, so the soul's grounded flag and the bounce stun
        // release both honor it.
        if (IsGrounded())
        {
            sideScrollSoulComp.IsGrounded = true;
            if (clearMoveStunOnTouchdown)
            {
                sideScrollSoulComp.IsMoveStunned = false;
                clearMoveStunOnTouchdown = false;
            }
        }
        else
        {
            sideScrollSoulComp.IsGrounded = false;
        }
    }

    public TeleportTarget GetCurTeleport() { return this.curTeleportTarget; }

	/// <summary>
	/// A new non-null target cannot replace an active teleport unless forceOverride is set, but
	/// null always passes and cancels the current one.
	/// </summary>
	public void ActivateCustomTeleport(TeleportTarget newTeleportTarget, bool forceOverride = false) {

        if (!forceOverride && curTeleportTarget != null && newTeleportTarget != null) { return; }
		 
        SetCurTeleport(newTeleportTarget);
    }

    /// <summary>
    /// Ignored while any teleport is active; uses the first tracked up/down region.
    /// </summary>
    public void ActivateCurUpTeleport() {

        if (curTeleportTarget != null) { return; }

        if (curUpDownTeleportRegions.Count > 0)
        {
            SetCurTeleport(curUpDownTeleportRegions[0].upTeleportTarget);

            // Force Franky to follow Emma up stuff
            if (gameObject == PersistenceManager.PlayerSoul.gameObject && PersistenceManager.FrankySoul.gameObject.activeSelf)
            {
                SideScrollingMovement frankyMove = PersistenceManager.FrankySoul.gameObject.GetComponent<SideScrollingMovement>();
                if (frankyMove != null)
                {
                    frankyMove.ActivateCustomTeleport(curUpDownTeleportRegions[0].upTeleportTarget);
                }
            }
        }
    }

    /// <summary>
    /// Mirror of ActivateCurUpTeleport using the down target.
    /// </summary>
    public void ActivateCurDownTeleport() {

        if (curTeleportTarget != null) { return; }

        if (curUpDownTeleportRegions.Count > 0)
        {
            SetCurTeleport(curUpDownTeleportRegions[0].downTeleportTarget);

            // Force Franky to follow Emma down stuff
            if (gameObject == PersistenceManager.PlayerSoul.gameObject && PersistenceManager.FrankySoul.gameObject.activeSelf)
            {
                SideScrollingMovement frankyMove = PersistenceManager.FrankySoul.gameObject.GetComponent<SideScrollingMovement>();
                if (frankyMove != null)
                {
                    frankyMove.ActivateCustomTeleport(curUpDownTeleportRegions[0].downTeleportTarget);
                }
            }
        }
    }

    protected virtual void SetCurTeleport(TeleportTarget newTeleportTarget) {

        // Bug fix for a possible way to give curTeleport 2 null calls in a row
        if (curTeleportTarget == null && newTeleportTarget == null) { return; }

        TeleportTarget lastTarget = curTeleportTarget;
        curTeleportTime = 0.0f;
        curTeleportTarget = newTeleportTarget;

        // The previous target is told it was reached after the new target is stored, so its
        // callback sees the updated state.
        if ( lastTarget != null ) {
            lastTarget.TeleportReached(gameObject);
        }

        // Unique targets push their unique type onto the soul; every other case clears it.
        if (curTeleportTarget != null && curTeleportTarget.teleportType == TeleportTarget.TeleportType.Unique)
        {
            sideScrollSoulComp.UniqueState = curTeleportTarget.uniqueTeleportType;
        }
        else {
            sideScrollSoulComp.UniqueState = null;
        }

        if (newTeleportTarget != null)
        {
            // Arriving at a target with an interaction component starts that interaction with this
            // object.
            BaseInteraction interactScript = newTeleportTarget.gameObject.GetComponent<BaseInteraction>();
            if (interactScript != null)
            {
                interactScript.ActivateInteraction(gameObject);
            }
        }

        // This lets the player start jumping at the beginning of a jump before they are airborn
        curSideVelocity.y = 0;
    }

    /// <summary>
    /// Pushes non-kinematic, active rigidbodies the controller runs into, using a fixed force of
    /// 10.
    /// </summary>
    void OnControllerColliderHit(ControllerColliderHit hit)
    {
        // When a player hits a crate, make the crate move, like a boss
        Rigidbody rb = hit.collider.attachedRigidbody;
        if (rb == null || rb.isKinematic || !hit.collider.gameObject.activeInHierarchy) {
            return;
        }

        // Set Crate Velocity...

        Vector3 pushDir = new Vector3(hit.moveDirection.x, 0.5f, hit.moveDirection.z);
        pushDir.Normalize();
        rb.AddForce(pushDir * 10f);
    }

    /// <summary>
    /// One collider can carry several region types, and each type found is tracked; each Contains
    /// check keeps its list free of duplicates.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        // Don't enter ones who are parented to you and ignore ones that are supposedly inactive...
		if (!other.gameObject.activeInHierarchy || other.gameObject.transform.parent == transform) { return; }

        // Next check if it's a SideScrolling region.
        SideScrollingRegion sideScrollRegion = other.GetComponent<SideScrollingRegion>();
        if (sideScrollRegion != null) {
            // Applies the delayed clear requested by ClearTriggerTracking on the first new path
            // region.
            if (replaceAllPathingRegionsWithNextFound) {
                curSideScrollingRegions.Clear();
                replaceAllPathingRegionsWithNextFound = false;
            }
            if (!curSideScrollingRegions.Contains(sideScrollRegion)) {
                curSideScrollingRegions.Add(sideScrollRegion);
            }
        }

        // See if you just crossed into a move affecting region
        MoveSpeedAffectingRegion moveRegion = other.GetComponent<MoveSpeedAffectingRegion>();
        if (moveRegion != null && !curMoveAffectingRegions.Contains(moveRegion))
        {
            curMoveAffectingRegions.Add(moveRegion);
        }

        // See if you just crossed into an up-down teleport region
        UpDownTeleportRegion teleportRegion = other.GetComponent<UpDownTeleportRegion>();
        if (teleportRegion != null && !curUpDownTeleportRegions.Contains(teleportRegion))
        {
            curUpDownTeleportRegions.Add(teleportRegion);
        }

        FallThroughPlatform platformFallThrough = other.GetComponent<FallThroughPlatform>();
        if (platformFallThrough != null && !curFallThroughPlatforms.Contains(platformFallThrough))
        {
            curFallThroughPlatforms.Add(platformFallThrough);
        }
    }

    /// <summary>
    /// Leaving a trigger untracks every region type it carries; the same inactive and child filters
    /// as on enter apply.
    /// </summary>
    void OnTriggerExit(Collider other)
    {
		// Don't exit ones who are parented to you and ignore ones that are supposedly inactive...
		if (!other.gameObject.activeInHierarchy || other.gameObject.transform.parent == transform) { return; }

        // See if you just crossed out of a SideScrollingRegion
        SideScrollingRegion sideScrollRegion = other.GetComponent<SideScrollingRegion>();
        if (sideScrollRegion != null)
        {
            curSideScrollingRegions.Remove(sideScrollRegion);
            // List.Remove drops only the first match, so a remaining entry means it had been added
            // twice.
            if (ConstantsManager.DoDebugChecks && curSideScrollingRegions.Contains(sideScrollRegion))
            {
                DebugConsole.LogError("Error - SideScrollingRegion '" + other.gameObject.name + "' somehow managed to get tracked twice by " + gameObject.name + ". This is bad.");
            }
            
        }

        // Clear all MoveSpeedAffectingRegions crossed if you did
        MoveSpeedAffectingRegion moveRegion = other.GetComponent<MoveSpeedAffectingRegion>();
        if (moveRegion != null)
        {
            curMoveAffectingRegions.Remove(moveRegion);
            if (ConstantsManager.DoDebugChecks && curMoveAffectingRegions.Contains(moveRegion))
            {
                DebugConsole.LogError("Error - MoveSpeedAffectingRegion '" + other.gameObject.name + "' somehow managed to get tracked twice by " + gameObject.name + ". This is bad.");
            }
        }

        // Clear all UpDownTeleportRegion crossed if you did
        UpDownTeleportRegion teleportRegion = other.GetComponent<UpDownTeleportRegion>();
        if (teleportRegion != null)
        {
            curUpDownTeleportRegions.Remove(teleportRegion);
            if (ConstantsManager.DoDebugChecks && curUpDownTeleportRegions.Contains(teleportRegion))
            {
                DebugConsole.LogError("Error - UpDownTeleportRegion '" + other.gameObject.name + "' somehow managed to get tracked twice by " + gameObject.name + ". This is bad.");
            }
        }

        FallThroughPlatform platformFallThrough = other.GetComponent<FallThroughPlatform>();
        if (platformFallThrough != null)
        {
            curFallThroughPlatforms.Remove(platformFallThrough);
            if (ConstantsManager.DoDebugChecks && curFallThroughPlatforms.Contains(platformFallThrough))
            {
                DebugConsole.LogError("Error - FallThroughPlatform '" + other.gameObject.name + "' somehow managed to get tracked twice by " + gameObject.name + ". This is bad.");
            }
        }
    }
}
