/*
 * Pickup that unlocks an ammo type, and is marked taken at start when that type is already
 * unlocked.
 */
using UnityEngine;

[AddComponentMenu("Interactions/Pickup Bullets")]
public class PickupBulletsInteraction : PickupInteraction {
	public BulletManager.AmmoType ammoType = BulletManager.AmmoType.Empty;
	
	public override void Start () {
		base.Start();
		
		// Only types strictly between the UnfiredTypes and FiredTypes markers count as unlockable;
		// other types never mark the pickup as taken.
		if (ammoType > BulletManager.AmmoType.UnfiredTypes &&
			ammoType < BulletManager.AmmoType.FiredTypes &&
			BulletManager.IsAmmoTypeUnlocked(ammoType))
		{
			hasBeenPickedUp = true;
		}
	}
	
	public override string GetInteractionName () {
		string ret = base.GetInteractionName() + " ";
		// Thud is checked first and labelled as a revolver, giving "Take Revolver"; other types in
		// range use their ammo name, and anything else leaves just "Take ".
		if (ammoType == BulletManager.AmmoType.Thud) {
			ret += "Revolver";
		}
		else if (ammoType > BulletManager.AmmoType.UnfiredTypes &&
			ammoType < BulletManager.AmmoType.FiredTypes)
		{
			ret += BulletManager.GetAmmoTypeName(ammoType);
		}
		
		return ret;
	}
	
	protected override void DoInteraction (GameObject activatorObj) {
		base.DoInteraction(activatorObj);
		
		if (ammoType > BulletManager.AmmoType.UnfiredTypes &&
			ammoType < BulletManager.AmmoType.FiredTypes)
		{
			BulletManager.UnlockAmmoType(ammoType);
		}
	}
}
