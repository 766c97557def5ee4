/*
 * Enables the target only while BulletManager reports ammoType unlocked; the default Empty type
 * always disables it.
 */
using UnityEngine;

[AddComponentMenu("Utility/Enable If/Ammo Unlocked")]
public class EnableIfAmmoUnlocked : EnableIf
{
	public BulletManager.AmmoType ammoType = BulletManager.AmmoType.Empty;

	protected override bool ShouldEnable()
	{
		if(!base.ShouldEnable())
		{
			return false;
		}

		if (ammoType == BulletManager.AmmoType.Empty)
		{
			return false;
		}

		bool ret = false;

		if (BulletManager.IsAmmoTypeUnlocked(ammoType))
		{
			ret = true;
		}

		return ret;
	}
}
