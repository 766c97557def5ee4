/*
 * Fires a grapple bullet, hands it the shooter's SideScrollingWalkMovement and the gun's
 * RevolverTool, and keeps it so that releasing the trigger can be passed on to it.
 */
using UnityEngine;

public class GrappleBulletHandler : BulletHandler
{
	private GrappleBulletAI lastFiredBullet = null;

	public override BulletManager.AmmoType OurAmmoType {
		get { return BulletManager.AmmoType.Grapple; }
	}

	public override string AmmoForUIPrefabName {
		get { return "Grapple Bullet For UI"; }
	} 
	public override string AmmoBoxForUIPrefabName {
		get { return "Grapple Bullet Box For UI"; }
	}

	public override GameObject FireBullet(BulletManager.AmmoType ammoType, float ammoIntensity, GameObject shooterObj, GameObject gunObj, Vector3 shotPos, Vector3 shotVec) {
		base.FireBullet(ammoType,ammoIntensity,shooterObj,gunObj,shotPos,shotVec);
		Quaternion quatToBullet = Quaternion.LookRotation(shotVec);
		GameObject outBullet = BulletManager.SpawnBullet(OurAmmoType,ammoIntensity,shooterObj,shotPos,quatToBullet);
		// A failed spawn leaves lastFiredBullet null, so the setup below is skipped and effects
		// fall back to shotPos.
		lastFiredBullet = (outBullet != null) ? outBullet.GetComponent<GrappleBulletAI>() : null;
		Vector3 shotCenterPos = shotPos;
		if (lastFiredBullet != null) {
			lastFiredBullet.shooterWalkerComp = shooterObj.GetComponent<SideScrollingWalkMovement>();
			lastFiredBullet.shootingRevolverComp = gunObj.GetComponent<RevolverTool>();
			if (lastFiredBullet.shootingRevolverComp != null) {
				shotCenterPos = lastFiredBullet.shootingRevolverComp.ActualToolPos;
				// Locks the gun's aim while the grapple is out; this handler never unlocks it.
				lastFiredBullet.shootingRevolverComp.IsAimDirLocked = true;
			}
		}
		BulletManager.SpawnMuzzleFlash(shotCenterPos,shotVec);
		BulletManager.SpawnMuzzleExhaust(OurAmmoType,shotCenterPos,shotVec);
		return outBullet;
	}

	public override void TriggerReleased(BulletManager.AmmoType ammoType, GameObject shooterObj, GameObject gunObj, Vector3 shotPos, Vector3 shotVec) {
		base.TriggerReleased(ammoType,shooterObj,gunObj,shotPos,shotVec);
		// A bullet already despawned is inactive, so the message is sent only to a live one.
		if (lastFiredBullet != null && lastFiredBullet.gameObject.activeInHierarchy) {
			lastFiredBullet.gameObject.SendMessage("TriggerWasReleased");
		}
		lastFiredBullet = null;
	}
}
