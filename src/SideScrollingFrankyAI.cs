/*
 * Drives a walking companion. Unless it is move-stunned or a dialog is open, it picks one goal
 * each frame in priority order: catnip to walk to or eat, then a bubble, then the player when more
 * than 7 units away. That goal becomes left or right input, jumps and sometimes a teleport. The
 * distance to the goal is compared between frames, and a goal that stops getting closer opens a
 * short jump window. An idle timer and a minimum gap between purrs trigger the love effect. Input
 * is set before base.Update runs each frame.
 */
using UnityEngine;

public class SideScrollingFrankyAI : SideScrollingWalkAI
{
  private const float NudgeDistanceToPlayer = 3f;
  private const float TeleportDistanceToPlayer = 50f;
  private const float ComfortableDistanceToPlayer = 7f;
  private const float ComfortableDistanceFromBubble = 1f;
  private const float ComfortableDistanceFromCatnip = 0.5f;
  private const float HeightForJumping = 5f;
  private const float IdleTimeUntilPurr = 10f;
  private const float MinTimeBetweenPurrs = 2f;
  private const float MaxBlockedTimeBeforeJump = 0.5f;
  private const float MaxJumpTimeWindow = 0.15f;
  /// <summary>
  /// Offset given to the dialog manager for this character's speech bubble when it joins a
  /// conversation.
  /// </summary>
  private Vector3 FrankyBubbleOffset = new Vector3(0, 2, 0);
  private float timeToIdlePurr = 0f;
  private float timeSinceLastPurr = 0f;
  private float timeMaybeBlocked = 0f;
  /// <summary>
  /// Zero means no distance was taken on the last frame, so the stall check is skipped for the
  /// first frame of a move.
  /// </summary>
  private float lastDisToTarget = 0f;
  private float maxJumpTimeRemaining = 0f;
  private PlayerSoul playerSoul;
  public AudioClip purrSound;
  public FrankyInteractionListener interactionListenerComp;
  private FrankySoul frankySoul;
  private SideScrollingWalkAnimation frankyAnim;

  public override void Awake()
  {
    base.Awake();
    frankySoul = (FrankySoul)soulComp;
    frankyAnim = gameObject.GetComponent<SideScrollingWalkAnimation>();
    playerSoul = FindObjectOfType<PlayerSoul>();
  }

  public override void Start()
  {
    base.Start();
  }

  public override void Update()
  {
    if (soulComp.IsMoveStunned || DialogManager.IsDialogActive())
    {
      SetMovement(0f);
    }
    else
    {
      float delT = Time.deltaTime * ConstantsManager.WorldTimeScale;
      UpdateFrankyMovement(delT);
    }
    // The base update runs after the new input is set, so it acts on this frame's choice.
    base.Update();
  }

  private void UpdateFrankyMovement(float deltaTime)
  {
    bool shouldMoveToGoal = false;
    bool shouldTeleportToGoal = false;
    bool shouldJump = false;
    bool shouldEatCatnip = false;
    Vector3 goalPos = gameObject.transform.position;
    float disToPlayer = (playerSoul.gameObject.transform.position - gameObject.transform.position).magnitude;

    // -1 marks that there is no catnip; a real distance is never negative.
    float disToCatnip = -1f;
    if (interactionListenerComp.MostImportantCatnip != null)
    {
      disToCatnip = (interactionListenerComp.MostImportantCatnip.transform.position - gameObject.transform.position).magnitude;
    }

    float disToBubble = -1f;
    if (interactionListenerComp.MostImportantBubble != null)
    {
      disToBubble = (interactionListenerComp.MostImportantBubble.transform.position - gameObject.transform.position).magnitude;
    }

    if (disToCatnip > ComfortableDistanceFromCatnip)
    { //if catnip nearby, always prefer that
      goalPos = interactionListenerComp.MostImportantCatnip.transform.position;
      shouldMoveToGoal = true;
    }
    else if (disToCatnip >= 0f)
    { //within range of catnip
      shouldEatCatnip = true;
      //Eat the catnip
      interactionListenerComp.MostImportantCatnip.SendMessage("CatnipEaten", gameObject);
      interactionListenerComp.UnregisterCatnip(interactionListenerComp.MostImportantCatnip);
    }
    else if (disToBubble > ComfortableDistanceFromBubble)
    { //walk toward the bubble
      goalPos = interactionListenerComp.MostImportantBubble.transform.position;
      shouldMoveToGoal = true;
    }
    else if (disToBubble < 0f && disToPlayer > ComfortableDistanceToPlayer)
    { //no nearby interactions, so just follow the player
      goalPos = playerSoul.gameObject.transform.position;
      shouldMoveToGoal = true;

      //detect if Nuniances isn't visible
      if (playerSoul.IsGrounded && !playerSoul.IsRunning)
      {
        if (disToPlayer >= TeleportDistanceToPlayer)
        {
          shouldTeleportToGoal = true;
        }
        else if (!frankySoul.animationComp.animatorObj.gameObject.activeInHierarchy)
        { //hiding
          shouldTeleportToGoal = true;
        }
      }
    }

    if (shouldMoveToGoal)
    {
      float distToGoalPos = (goalPos - gameObject.transform.position).magnitude;
      if (lastDisToTarget != 0)
      {
        // For example, if the distance stays the same or grows for just over 0.5 s of frames, a
        // 0.15 s jump window opens and the stall count starts again.
        if (distToGoalPos >= lastDisToTarget)
        {
          timeMaybeBlocked += deltaTime;
          if (timeMaybeBlocked > MaxBlockedTimeBeforeJump)
          {
            maxJumpTimeRemaining = MaxJumpTimeWindow;
            timeMaybeBlocked = 0f;
          }
        }
        else
        {
          timeMaybeBlocked = 0f;
        }
      }
      lastDisToTarget = distToGoalPos;
    }
    else
    {
      lastDisToTarget = 0f;
      timeMaybeBlocked = 0f;
    }

    // While the window lasts, a jump is asked for on every frame.
    if (maxJumpTimeRemaining > 0f)
    {
      maxJumpTimeRemaining -= deltaTime;
      if (maxJumpTimeRemaining <= 0f)
      {
        maxJumpTimeRemaining = 0f;
      }
      shouldJump = true;
    }

    // A goal more than 5 units above also asks for a jump, and so does any goal above while
    // airborne.
    if ((goalPos.y - gameObject.transform.position.y) > HeightForJumping)
    {
      shouldJump = true;
    }
    if (!IsGrounded)
    {
      if (goalPos.y - gameObject.transform.position.y > 0)
      { //jump while in air, to help with physics if he fell off something
        shouldJump = true;
      }
    }

    // Do the movement now
    if (shouldTeleportToGoal)
    {
      timeToIdlePurr = IdleTimeUntilPurr;
      gameObject.transform.position = goalPos;
      movementComp.SetSideVelocity(Vector2.zero);
    }
    else if (shouldMoveToGoal)
    {
      timeToIdlePurr = IdleTimeUntilPurr;
      Vector3 toGoalDir = goalPos - gameObject.transform.position;
      toGoalDir.Normalize();
      // Only goals mostly to the side count: a goal 60° above the right side gives a dot of 0.5
      // and moves right, while one straight above gives 0 and sets no new input.
      float moveToGoalDot = Vector3.Dot(movementComp.CurSideScrollingRight, toGoalDir);
      if (Mathf.Abs(moveToGoalDot) < 0.5f)
      { //Ignore goal if the goal is not left or right
      }
      else if (moveToGoalDot > 0f)
      { //Move right
        SetMovement(1f);
      }
      else
      { //Move left
        SetMovement(-1f);
      }
    }
    else
    {
      SetMovement(0f);
    }

    if (shouldJump)
    {
      StartJump();
    }
    else
    {
      StopJump();
    }

    // After eating, the most important registered interaction is fired if its object is active,
    // followed by a purr.
    if (shouldEatCatnip)
    {
      BaseInteraction interactionToTrigger = interactionListenerComp.MostImportantInteraction;
      if (interactionToTrigger != null && interactionToTrigger.gameObject.activeInHierarchy)
      {
        interactionToTrigger.ActivateInteraction(gameObject);
        Purr();
      }
    }

    timeSinceLastPurr += deltaTime;
    timeToIdlePurr -= deltaTime;
    // Moving or teleporting resets this timer, so idle purrs come only after 10 s without a goal.
    if (timeToIdlePurr <= 0f)
    {
      timeToIdlePurr = IdleTimeUntilPurr;
      Purr();
    }
  }

  private void Purr()
  {
    // Purrs less than 2 s apart are dropped, including those from eating.
    if (timeSinceLastPurr < MinTimeBetweenPurrs)
    {
      return;
    }
    else
    {
      frankyAnim.PlayEffect("Love");
      timeSinceLastPurr = 0f;
    }
  }

  public override bool WasShot(GameObject shooterObj, Vector3 bulletVelocity, BulletManager.AmmoType shotByAmmoType, float shotAmmoIntensity)
  {
    if (!base.WasShot(shooterObj, bulletVelocity, shotByAmmoType, shotAmmoIntensity))
      return false;

    // Every accepted hit costs one health, whatever the ammo type, and delays the next idle purr.
    soulComp.CurHealth = soulComp.CurHealth - 1;
    timeToIdlePurr = IdleTimeUntilPurr; //reset idle purr if damaged
    if (shooterObj == PersistenceManager.PlayerSoul.gameObject)
    {
      //Steam Achievement: Player hates Franky
      SteamStatsAndAchievements.PlayerHatesFranky();
    }
    return true;
  }

  public void AddedToConversation()
  {
    DialogManager.SetBubbleOffset(gameObject, FrankyBubbleOffset);
  }
}
