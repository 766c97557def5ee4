/*
 * Acid projectile that falls under gravity each physics step, with its falling speed capped. On
 * impact it lets a GunTarget decide whether it breaks, or always breaks on anything else. When it
 * breaks it spawns an effect and a sound facing back along its path, then despawns.
 */
using UnityEngine;

public class AcidDropAI : BaseBulletAI
{
	public override BulletManager.AmmoType OurAmmoType
	{
		get	{	return BulletManager.AmmoType.Acid;		}
	}
	
	
	public override void FixedUpdate()
	{
		float	deltaTime		= Time.fixedDeltaTime * ConstantsManager.WorldTimeScale;
		
		base.FixedUpdate();
		
		bulletVelocity.y -= ConstantsManager.CharacterGravityConstant * deltaTime;
		
		// Only downward speed is capped and upward speed is left alone. For example, with a cap of
		// 10, a y velocity of -12 becomes -10.
		if(bulletVelocity.y < -ConstantsManager.MaxSideVelocity.y)
		{
			bulletVelocity.y = -ConstantsManager.MaxSideVelocity.y;
		}
	}

	
	
	protected override bool HandleBulletImpact(GameObject hitObj, Vector3 hitPos)
	{
		if(!base.HandleBulletImpact(hitObj, hitPos))
		{
			return false;
		}


		bool bulletShouldBreak = false;
		
		
		GunTarget gt = hitObj.GetComponent <GunTarget>();
		
		if(gt != null)
		{
			bulletShouldBreak = gt.HitTarget(ShooterObj, gameObject.transform.forward * BulletSpeed, OurAmmoType, OurAmmoIntensity);
		}
		else
		{
			bulletShouldBreak = true;
		}
		
		
		if(bulletShouldBreak)
		{
			Vector3 spawnPos = hitPos;
			
			// Current position minus last position is the travel direction, so negating it makes
			// the effect face back toward where the drop came from.
			Vector3 reverseVel = (gameObject.transform.position - lastPos);
			reverseVel.Normalize();
			
			Quaternion spawnEuler = Quaternion.LookRotation(-reverseVel);
			
			BulletManager.SpawnRicochetEffect(OurAmmoType, spawnPos, spawnEuler);
			BulletManager.PlayImpactSound(OurAmmoType, spawnPos);
			
			DespawnBullet();
			
			return true;
		}
		else
		{
			return false;
		}
	}
		
}
