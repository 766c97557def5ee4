using UnityEngine;

/// <summary>
/// This component just funnels all when-shot calls to the selected CatnipBulletAI's own WhenShot method
/// </summary>
public class CatnipBulletAIWhenShot : WhenShot
{
	public CatnipBulletAI aiComp;

	//
	// WhenShot Overrides
	//

	protected override void HandleBeingShotBy(GameObject shooterObj, Vector3 bulletVelocity, BulletManager.AmmoType shotByAmmoType, float shotAmmoIntensity)
	{
		base.HandleBeingShotBy(shooterObj, bulletVelocity, shotByAmmoType, shotAmmoIntensity);

		// aiComp must be assigned. Being shot unsticks the catnip and launches it along the
		// incoming bullet's direction.
		aiComp.WasShot(shooterObj, bulletVelocity, shotByAmmoType, shotAmmoIntensity);
	}

	protected override void HandleBeingShotAtBy(GameObject shooterObj, BulletManager.AmmoType shotByAmmoType, float shotAmmoIntensity)
	{
		base.HandleBeingShotAtBy(shooterObj, shotByAmmoType, shotAmmoIntensity);

	}
}
