/*
 * Walks an enemy back and forth, reversing it every patrolTime seconds unless it is move-stunned.
 * Each accepted shot costs one health.
 */
using UnityEngine;
public class SideScrollingMookAI : SideScrollingWalkAI
{
  private const float bounceWhenDamagedForce = 60f;
  private float patrolRemaining;
  public float patrolTime = 3f;
  private float moveDir = 1f;

  public override void Awake()
  {
    base.Awake();
  }

  public override void Start()
  {
    base.Start();
  }

  public override void Update()
  {
    float delT = Time.deltaTime * ConstantsManager.WorldTimeScale;

    if (soulComp.IsMoveStunned)
    {
      SetMovement(0f);
      StopJump();
    }
    else
    {
      // The first count starts at zero, so the first free frame flips the direction from 1 to -1.
      patrolRemaining -= delT;
      if (patrolRemaining <= 0f)
      {
        patrolRemaining = patrolTime;
        moveDir = -moveDir;
        // Movement is set only when the direction flips, so after a stun the enemy stays still
        // until the next reversal.
        SetMovement(moveDir);
      }
    }

    base.Update();
  }

  public override bool WasShot(GameObject shooterObj, Vector3 bulletVelocity, BulletManager.AmmoType shotByAmmoType, float shotAmmoIntensity)
  {
    if (!base.WasShot(shooterObj, bulletVelocity, shotByAmmoType, shotAmmoIntensity))
      return false;
    // One health is lost per accepted hit, whatever the ammo type.
    soulComp.CurHealth = soulComp.CurHealth - 1;
    return true;
  }
}
