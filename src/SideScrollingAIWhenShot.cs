/*
 * Relays hits from the shooting system to the assigned side-scrolling character after the base
 * handling runs. Shot-at notifications get only the base handling.
 */
using UnityEngine;

public class SideScrollingAIWhenShot : WhenShot {
	public SideScrollingAI aiComp = null;
	
	protected override void HandleBeingShotBy(GameObject shooterObj, Vector3 bulletVelocity, 
											  BulletManager.AmmoType shotByAmmoType, float shotAmmoIntensity) {
		base.HandleBeingShotBy(shooterObj, bulletVelocity, shotByAmmoType, shotAmmoIntensity);
		// The result of WasShot is discarded, and aiComp must be assigned.
		aiComp.WasShot(shooterObj, bulletVelocity, shotByAmmoType, shotAmmoIntensity);
	}
	
	protected override void HandleBeingShotAtBy(GameObject shooterObj, BulletManager.AmmoType shotByAmmoType, 
												float shotAmmoIntensity) {
		base.HandleBeingShotAtBy(shooterObj, shotByAmmoType, shotAmmoIntensity);
	}
}
