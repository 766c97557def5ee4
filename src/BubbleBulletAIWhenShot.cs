/*
 * Forwards a bubble being shot to its BubbleBulletAI so the bubble is nudged, after the base
 * WhenShot handling; being shot at only runs the base handling.
 */
using UnityEngine;

public class BubbleBulletAIWhenShot : WhenShot
{
	public BubbleBulletAI aiComp;

	protected override void HandleBeingShotBy(GameObject shooterObj, Vector3 bulletVelocity, BulletManager.AmmoType shotByAmmoType, float shotAmmoIntensity) {
		base.HandleBeingShotBy(shooterObj, bulletVelocity, shotByAmmoType, shotAmmoIntensity);
		aiComp.WasShot(shooterObj,bulletVelocity,shotByAmmoType,shotAmmoIntensity);
	}
	protected override void HandleBeingShotAtBy(GameObject shooterObj,BulletManager.AmmoType shotByAmmoType, float shotAmmoIntensity) {
		base.HandleBeingShotAtBy(shooterObj,shotByAmmoType,shotAmmoIntensity);
	}
}
