/*
 * Steers a flying pest in a direction that can drift through random turns and that bounces off
 * nearby geometry. Each frame while it has health, the direction blends toward a randomly rotated
 * target, one-unit line casts test the blocked axes, and the result goes to SetMovement. Dying
 * adds a wander if the pest had none.
 */
using UnityEngine;
public class SideScrollingFlyingPestAI : SideScrollingFlyAI
{
  /// <summary>
  /// Length, in world units, of each line cast ahead of the pest.
  /// </summary>
  protected const float MoveSenseDistance = 1f;
  public Vector2 movementDir = Vector2.zero;
  /// <summary>
  /// Min and max turn in degrees, about the Z axis, for each wander segment; zero on both turns
  /// wandering off.
  /// </summary>
  public Vector2 movementWanderRange = Vector2.zero; //Angle
  /// <summary>
  /// Min and max length, in seconds, of one wander segment.
  /// </summary>
  public Vector2 movementWanderTime = Vector2.zero;
  protected Vector2 PostStunWanderRange = new Vector2(-90f, 90f); //Angle
  protected Vector2 PostStunWanderTime = new Vector2(0.05f, 0.2f);
  /// <summary>
  /// Length of the current segment; the wander blend divides by it.
  /// </summary>
  protected float wanderBlendTime;
  protected float wanderBlendTimeRemaining;
  protected float wanderFromVal;
  protected float wanderToVal;
  protected Vector3 wanderFromVec;
  protected Vector3 wanderToVec;
  public bool randomizeStartDir;

  public override void Awake()
  {
    base.Awake();

    if (randomizeStartDir)
    {
      // Each component is drawn from -1 to 1 before normalizing, so any heading can result.
      movementDir.x = Random.Range(-1f, 1f);
      movementDir.y = Random.Range(-1f, 1f);
      movementDir.Normalize();
    }
  }

  public override void Update()
  {
    base.Update();
    if (flySoulComp.CurHealth > 0)
    {
      float delT = Time.deltaTime * ConstantsManager.WorldTimeScale;
      if (movementWanderRange != Vector2.zero)
      {
        // A finished segment starts a new one from the current direction. For example, with range
        // (-30, 30) and time (1, 2), a draw of 1.5 s and 20° gives a target rotated 20°, and after
        // 0.75 s the blend is 0.5, about 10° turned.
        if (wanderBlendTimeRemaining <= 0f)
        {
          wanderBlendTime = Random.Range(movementWanderTime.x, movementWanderTime.y);
          wanderBlendTimeRemaining = wanderBlendTime;
          wanderFromVec = Vector3.zero;
          wanderFromVec.x = movementDir.x;
          wanderFromVec.y = movementDir.y;
          wanderToVec = Quaternion.AngleAxis(Random.Range(movementWanderRange.x, movementWanderRange.y), new Vector3(0f, 0f, 1f)) * wanderFromVec;
          wanderToVec.Normalize();
        }
        wanderBlendTimeRemaining -= delT;
        // The clamp keeps the blend factor from going past 1.
        if (wanderBlendTimeRemaining < 0f)
        {
          wanderBlendTimeRemaining = 0f;
        }
        float wanderBlendT = 1f - (wanderBlendTimeRemaining / wanderBlendTime);
        Vector3 wanderVal = Vector3.Slerp(wanderFromVec, wanderToVec, wanderBlendT);
        movementDir.x = wanderVal.x;
        movementDir.y = wanderVal.y;
        movementDir.Normalize();
      }

      int layerMask = 0;
      // The mask sets one bit per layer, so the casts hit only objects on the Default and
      // Characters layers.
      int defaultLayer = LayerMask.NameToLayer("Default");
      int characterLayer = LayerMask.NameToLayer("Characters");
      layerMask |= 1 << (defaultLayer & 31);
      layerMask |= 1 << (characterLayer & 31);

      bool shouldInvertXMove = false;
      bool shouldInvertYMove = false;
      // Casts start at the character controller's centre in world space.
      Vector3 mapContactPoint = flyMovementComp.controllerComp.center + gameObject.transform.position;
      RaycastHit hit;
      bool didHit = false;
      // Only the sign of each component picks which side is probed, so a shallow heading still
      // probes a full unit along that axis.
      if (movementDir.x > 0)
      {
        didHit = Physics.Linecast(mapContactPoint, mapContactPoint + (flyMovementComp.CurSideScrollingRight * MoveSenseDistance), out hit, layerMask);
        if (didHit)
        {
          shouldInvertXMove = true;
        }
      }
      else if (movementDir.x < 0)
      {
        didHit = Physics.Linecast(mapContactPoint, mapContactPoint - (flyMovementComp.CurSideScrollingRight * MoveSenseDistance), out hit, layerMask);
        if (didHit)
        {
          shouldInvertXMove = true;
        }
      }

      if (movementDir.y > 0)
      {
        didHit = Physics.Linecast(mapContactPoint, mapContactPoint + (new Vector3(0f, 1f, 0f) * MoveSenseDistance), out hit, layerMask);
        if (didHit)
        {
          shouldInvertYMove = true;
        }
      }
      else if (movementDir.y < 0)
      {
        didHit = Physics.Linecast(mapContactPoint, mapContactPoint - (new Vector3(0f, 1f, 0f) * MoveSenseDistance), out hit, layerMask);
        if (didHit)
        {
          shouldInvertYMove = true;
        }
      }

      // Flipping the single blocked component bounces off walls and floors while keeping the other
      // axis; the wander segment then starts again from the new direction.
      if (shouldInvertXMove)
        movementDir.x = -movementDir.x;

      if (shouldInvertYMove)
        movementDir.y = -movementDir.y;

      // Clearing the timer makes the next frame start a fresh wander segment from the bounced
      // direction.
      if (shouldInvertXMove || shouldInvertYMove)
        wanderBlendTimeRemaining = 0f;

      // The direction is set again each frame, so the last value set stands once health drops to
      // zero.
      SetMovement(movementDir);
    }
  }

  public override void Died()
  {
    base.Died();
    if (movementWanderRange == Vector2.zero)
    { //if has no wander yet, then add it now
      // From here on, the heading turns up to 90° either way every 0.05 to 0.2 s.
      movementWanderRange = PostStunWanderRange;
      movementWanderTime = PostStunWanderTime;
    }
  }
}
