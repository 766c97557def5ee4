/*
 * Holds a torch at the barrel while the trigger is down: FireBullet spawns it at the tool's end
 * and marks it attached, Update pins it there each frame, and TriggerReleased or the torch's
 * disappearance detaches it.
 */
using UnityEngine;

public class TorchBulletHandler : BulletHandler
{
	private GameObject lastTorchFired = null;
	private bool triggerIsDown = false;
	private RevolverTool ourShooterRevolverComp;
	
	public override BulletManager.AmmoType OurAmmoType {
		get { return BulletManager.AmmoType.Torch; }
	}

	public override string AmmoForUIPrefabName {
		get { return "Torch Bullet For UI"; }
	} 
	public override string AmmoBoxForUIPrefabName {
		get { return "Torch Bullet Box For UI"; }
	}

	public void Update() {
		if (triggerIsDown) {
			// A torch destroyed or despawned mid-hold ends the hold as a release would, but sends
			// no message.
			if (lastTorchFired == null || !lastTorchFired.activeInHierarchy) {
				triggerIsDown = false;
				lastTorchFired = null;
				if (ourShooterRevolverComp != null) {
					ourShooterRevolverComp.isTorchAttachedToBarrel = false;
				}
			} else if (ourShooterRevolverComp != null) {
				// Only the position is pinned; the rotation stays as spawned.
				lastTorchFired.transform.position = ourShooterRevolverComp.ActualEndOfToolPos;
			}
		}
	}

	public override GameObject FireBullet(BulletManager.AmmoType ammoType, float ammoIntensity, GameObject shooterObj, GameObject gunObj, Vector3 shotPos, Vector3 shotVec) {
		base.FireBullet(ammoType,ammoIntensity,shooterObj,gunObj,shotPos,shotVec);

		ourShooterRevolverComp = gunObj.GetComponent<RevolverTool>();
		triggerIsDown = true;

		Vector3 shotCenterPos = shotPos;
		if (ourShooterRevolverComp != null) {
			shotCenterPos = ourShooterRevolverComp.ActualEndOfToolPos;
		}
		BulletManager.SpawnMuzzleExhaust(OurAmmoType,shotCenterPos,shotVec);
		Quaternion quatToBullet = Quaternion.LookRotation(shotVec);
		// Unlike the other handlers there is no muzzle flash, and the torch spawns at the barrel's
		// end, not shotPos.
		lastTorchFired = BulletManager.SpawnBullet(OurAmmoType,ammoIntensity,shooterObj,shotCenterPos,quatToBullet);
		if (ourShooterRevolverComp != null) {
			ourShooterRevolverComp.isTorchAttachedToBarrel = true;
		}
		return lastTorchFired;
	}

	public override void TriggerReleased(BulletManager.AmmoType ammoType, GameObject shooterObj, GameObject gunObj, Vector3 shotPos, Vector3 shotVec) {
		base.TriggerReleased(ammoType,shooterObj,gunObj,shotPos,shotVec);
		// Only a torch still active gets the message; the attachment flag is cleared either way.
		if (lastTorchFired != null && lastTorchFired.activeInHierarchy) {
			lastTorchFired.SendMessage("TriggerWasReleased");
		}
		lastTorchFired = null;
		if (ourShooterRevolverComp != null) {
			ourShooterRevolverComp.isTorchAttachedToBarrel = false;
		}
		ourShooterRevolverComp = null;
		triggerIsDown = false;
		lastTorchFired = null;
	}
}
