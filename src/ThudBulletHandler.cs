/*
 * Fires one thud bullet along shotVec, placing flash and exhaust at the RevolverTool's
 * ActualToolPos if the gun has one, otherwise at shotPos.
 */
using UnityEngine;

public class ThudBulletHandler : BulletHandler
{
	public override BulletManager.AmmoType OurAmmoType {
		get { return BulletManager.AmmoType.Thud; }
	}

	public override string AmmoForUIPrefabName {
		get { return "Thud Bullet For UI"; }
	} 
	public override string AmmoBoxForUIPrefabName {
		get { return "Thud Bullet Box For UI"; }
	}

	public override GameObject FireBullet(BulletManager.AmmoType ammoType, float ammoIntensity, GameObject shooterObj, GameObject gunObj, Vector3 shotPos, Vector3 shotVec) {
		base.FireBullet(ammoType,ammoIntensity,shooterObj,gunObj,shotPos,shotVec);
		Quaternion quatToBullet = Quaternion.LookRotation(shotVec);
		GameObject outBullet = BulletManager.SpawnBullet(OurAmmoType,ammoIntensity,shooterObj,shotPos,quatToBullet);
		Vector3 shotCenterPos = shotPos;
		RevolverTool revolverComp = gunObj.GetComponent<RevolverTool>();
		if (revolverComp != null) {
			shotCenterPos = revolverComp.ActualToolPos;
		}
		BulletManager.SpawnMuzzleFlash(shotCenterPos,shotVec);
		BulletManager.SpawnMuzzleExhaust(OurAmmoType,shotCenterPos,shotVec);
		return outBullet;
	}
}
