/*
 * Pickup that unlocks an upgrade type and is marked taken at start if that upgrade is already
 * unlocked.
 */
using UnityEngine;

[AddComponentMenu("Interactions/Pickup Upgrade")]
public class PickupUpgradeInteraction : PickupInteraction {
	public ConstantsManager.UpgradeTypes upgradeType = ConstantsManager.UpgradeTypes.Invalid;
	
	public override void Start () {
		base.Start();
		
		// Invalid acts as no upgrade: it never marks the pickup taken, adds nothing to the prompt
		// and unlocks nothing.
		if (upgradeType != ConstantsManager.UpgradeTypes.Invalid &&
			ConstantsManager.IsUpgradeUnlocked(upgradeType))
		{
			hasBeenPickedUp = true;
		}
	}
	
	public override string GetInteractionName () {
		string ret = base.GetInteractionName() + " ";
		// The prompt becomes "Take " followed by the upgrade's name.
		if (upgradeType != ConstantsManager.UpgradeTypes.Invalid) {
			ret += ConstantsManager.GetUpgradeTypeName(upgradeType);
		}
		
		return ret;
	}
	
	protected override void DoInteraction (GameObject activatorObj) {
		if (upgradeType != ConstantsManager.UpgradeTypes.Invalid) {
			ConstantsManager.UnlockUpgrade(upgradeType);
		}
		
		// Do this last, since the pickup logic above uses local member vars.
		base.DoInteraction(activatorObj);
	}
}
