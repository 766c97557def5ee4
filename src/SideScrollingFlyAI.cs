/*
 * Gives a flying enemy its movement and shot reactions. The soul and movement components found by
 * the base class are cast to their flying types in Awake. Steering then goes to the flying
 * movement component, and each frame it is told to stop while health is at or below zero.
 */
using UnityEngine;
public class SideScrollingFlyAI : SideScrollingAI
{
  protected FlySoul flySoulComp;
  protected SideScrollingFlyMovement flyMovementComp;

  public bool IsFlying
  {
    get
    {
      return flySoulComp.IsFlying;
    }
  }

  public override void Awake()
  {
    base.Awake();
    // The soul component must be a FlySoul and the movement component a SideScrollingFlyMovement,
    // or these casts throw.
    flySoulComp = (FlySoul)soulComp;

    flyMovementComp = (SideScrollingFlyMovement)movementComp;
  }

  public override void Update()
  {
    base.Update();
    // The base update runs first, so a dead flyer is held still after any movement the base may
    // have set.
    if (flySoulComp.CurHealth <= 0)
    {
      flyMovementComp.SetMovement(Vector2.zero);
    }
  }

  public void SetMovement(Vector2 moveDir)
  {
    flyMovementComp.SetMovement(moveDir);
  }

  public override bool WasShot(GameObject shooterObj, Vector3 bulletVelocity, BulletManager.AmmoType shotByAmmoType, float shotAmmoIntensity)
  {
    // Hits the base rejects have no effect here.
    if (!base.WasShot(shooterObj, bulletVelocity, shotByAmmoType, shotAmmoIntensity))
      return false;

    // Only the bullet's direction is kept, so every accepted hit pushes with the same
    // BounceWhenShotForce.
    bulletVelocity.Normalize();
    movementComp.Set3DVelocity(bulletVelocity * BounceWhenShotForce);
    // Knockback ammo pushes the flyer without costing health.
    if (shotByAmmoType != BulletManager.AmmoType.Knockback)
      flySoulComp.CurHealth = flySoulComp.CurHealth - 1;
    return true;
  }
}
