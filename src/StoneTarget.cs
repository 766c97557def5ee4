using UnityEngine;

[AddComponentMenu("Interactions/Gun/Stone Target")]
public class StoneTarget : GunTarget
{

	/// <summary>
	/// Grapple shots never hit stone. Returning before base skips the default hit handling
	/// entirely.
	/// </summary>
	public override bool HitTarget(GameObject shooterObj, Vector3 shotVelocity, BulletManager.AmmoType shotAmmoType, float shotAmmoIntensity = 1.0f)
	{
		// No grappling plz.
		if (shotAmmoType == BulletManager.AmmoType.Grapple)
		{
			return false;
		}

		// Call the base function to do default.
		bool hitTarget = base.HitTarget(shooterObj, shotVelocity, shotAmmoType, shotAmmoIntensity);

		return hitTarget;
	}
}
