/*
 * Sells an upgrade: the interaction name gains the upgrade's name, buying unlocks the upgrade, and
 * an upgrade already unlocked at Start marks the pickup as taken. With upgradeType Invalid, every
 * step falls back to the plain buy behavior.
 */
using UnityEngine;

[AddComponentMenu("Interactions/Buy Upgrade")]
public class BuyUpgradeInteraction : BuyInteraction
{
	public ConstantsManager.UpgradeTypes upgradeType;

	public override void Start()
	{
		base.Start();
		if (upgradeType != ConstantsManager.UpgradeTypes.Invalid && ConstantsManager.IsUpgradeUnlocked(upgradeType))
		{
			hasBeenPickedUp = true;
		}
	}

	public override string GetInteractionName()
	{
		string interactionName = base.GetInteractionName() + " ";
		if (upgradeType != ConstantsManager.UpgradeTypes.Invalid)
		{
			interactionName += ConstantsManager.GetUpgradeTypeName(upgradeType);
		}
		return interactionName;
	}

	protected override void DoBuy(GameObject activatorObj)
	{
		base.DoBuy(activatorObj);
		if (upgradeType != ConstantsManager.UpgradeTypes.Invalid)
		{
			ConstantsManager.UnlockUpgrade(upgradeType);
		}
	}
}
