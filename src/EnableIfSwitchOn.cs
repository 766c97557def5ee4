/*
 * Enables the target while parentSwitch reports SwitchState true; with no parentSwitch assigned it
 * always enables.
 */
using UnityEngine;

[AddComponentMenu("Utility/Enable If/Switch On")]
public class EnableIfSwitchOn : EnableIf
{
	public Switch parentSwitch;

	protected override bool ShouldEnable()
	{
		if(!base.ShouldEnable())
		{
			return false;
		}

		if (parentSwitch != null)
		{
			if (parentSwitch.SwitchState)
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		return true;
	}
}
