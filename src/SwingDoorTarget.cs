using UnityEngine;

public class SwingDoorTarget : GunTarget
{
	public DoorInteraction doorTarget;

	public override bool HitTarget(GameObject shooterObj, Vector3 shotVelocity, BulletManager.AmmoType shotAmmoType, float shotAmmoIntensity = 1.0f)
	{
		// No grappling an open door, plz.
		if (shotAmmoType == BulletManager.AmmoType.Grapple && doorTarget.IsOpen)
		{
			return false;
		}

		// Call the base function to do default.
		bool hitTarget = base.HitTarget(shooterObj, shotVelocity, shotAmmoType, shotAmmoIntensity);

		return hitTarget;
	}
}
