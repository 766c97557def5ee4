/*
 * Enables the target only while ConstantsManager reports upgradeType unlocked; the Invalid type
 * disables it without querying ConstantsManager.
 */
using UnityEngine;

[AddComponentMenu("Utility/Enable If/Upgrade Unlocked")]
public class EnableIfUpgradeUnlocked : EnableIf
{
	public ConstantsManager.UpgradeTypes upgradeType;

	protected override bool ShouldEnable()
	{
		if(!base.ShouldEnable())
		{
			return false;
		}
		
		if (upgradeType == ConstantsManager.UpgradeTypes.Invalid)
		{
			return false;
		}
		
		bool isFlagged = false;
		
		if (ConstantsManager.IsUpgradeUnlocked(upgradeType))
		{
			isFlagged = true;
		}
		
		return isFlagged;
	}
}
