/*
 * Knocks back targets instantly with no projectile: FireBullet hits every GunTarget in a sphere
 * covering the shot line, then pushes the shooter opposite its aim.
 */
using UnityEngine;

public class KnockbackBulletHandler : BulletHandler
{
	public override BulletManager.AmmoType OurAmmoType {
		get { return BulletManager.AmmoType.Knockback; }
	}

	public override string AmmoForUIPrefabName {
		get { return "Knockback Bullet For UI"; }
	} 
	public override string AmmoBoxForUIPrefabName {
		get { return "Knockback Bullet Box For UI"; }
	}

	private const float knockbackForce = 100;

	public override GameObject FireBullet(BulletManager.AmmoType ammoType, float ammoIntensity, GameObject shooterObj, GameObject gunObj, Vector3 shotPos, Vector3 shotVec) {
		base.FireBullet(ammoType,ammoIntensity,shooterObj,gunObj,shotPos,shotVec);

		int layerMask = 0;
		int defaultLayerNum = LayerMask.NameToLayer("Default");
		int shootingLayerNum = LayerMask.NameToLayer("Shooting");
		layerMask |= 1 << defaultLayerNum;
		layerMask |= 1 << shootingLayerNum;
		
		Vector3 endPos = shotPos + shotVec*BulletManager.KnockbackRange;
		Vector3 startPos = shotPos - shotVec*BulletManager.InitialBackcheckDistance;
		// The sphere sits at the middle of the segment from InitialBackcheckDistance behind
		// shotPos to KnockbackRange ahead, with half its length as radius; with range 10 and
		// backcheck 2 the centre is 4 ahead and the radius 6.
		Vector3 midPos = (endPos-startPos)/2 + startPos;
		float dist = (BulletManager.KnockbackRange+BulletManager.InitialBackcheckDistance)/2;
		
		Collider[] hits = Physics.OverlapSphere(midPos,dist,layerMask);
		for (int i = 0;i < hits.Length;i++) {
			GameObject thisObj = hits[i].transform.gameObject;
			GunTarget thisGunTarget = thisObj.GetComponent<GunTarget>();
			if (thisGunTarget != null && thisGunTarget.targetObject != shooterObj) {
				// Every target other than the shooter's own takes the hit, even those beside or
				// behind the line, with shotVec times the full segment length as velocity.
				thisGunTarget.HitTarget(shooterObj,shotVec*(BulletManager.KnockbackRange+BulletManager.InitialBackcheckDistance),
				OurAmmoType,ammoIntensity);
			}
		}

		Vector3 shotCenterPos = shotPos;
		RevolverTool revolverComp = gunObj.GetComponent<RevolverTool>();
		if (revolverComp != null) {
			shotCenterPos = revolverComp.ActualToolPos;
		}
		BulletManager.SpawnMuzzleFlash(shotCenterPos,shotVec);
		BulletManager.SpawnMuzzleExhaust(OurAmmoType,shotCenterPos,shotVec);
		WalkSoul shooterWalkerComp = shooterObj.GetComponent<WalkSoul>();
		// The shooter must carry a WalkSoul; its local aim is mirrored in x when facing left, and
		// the push is knockbackForce times ammoIntensity.
		Vector2 kickback = -shooterWalkerComp.aiComp.LocalAimDirection;
		if (!shooterWalkerComp.movementComp.IsFacingRight()) {
			kickback.x = -kickback.x;
		}
		shooterWalkerComp.movementComp.SetSideVelocity(kickback*knockbackForce*ammoIntensity);
		return null;
	}
}
