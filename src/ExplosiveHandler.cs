/*
 * Spawns one explosive bullet along shotVec, with flash and exhaust at shotPos itself and no
 * RevolverTool lookup.
 */
using UnityEngine;

public class ExplosiveHandler : BulletHandler
{
	public override BulletManager.AmmoType OurAmmoType {
		get { return BulletManager.AmmoType.Explosive; }
	}

	public override GameObject FireBullet(BulletManager.AmmoType ammoType, float ammoIntensity, GameObject shooterObj, GameObject gunObj, Vector3 shotPos, Vector3 shotVec) {
		base.FireBullet(ammoType,ammoIntensity,shooterObj,gunObj,shotPos,shotVec);
		Quaternion quatToBullet = Quaternion.LookRotation(shotVec);
		GameObject outBullet = BulletManager.SpawnBullet(OurAmmoType,ammoIntensity,shooterObj,shotPos,quatToBullet);
		BulletManager.SpawnMuzzleFlash(shotPos,shotVec);
		BulletManager.SpawnMuzzleExhaust(OurAmmoType,shotPos,shotVec);
		return outBullet;
	}
}
