/*
 * While parentSwitch is assigned and not destroyed, this reports its inverse; stored values are
 * read only without a parent.
 */
using UnityEngine;

[AddComponentMenu("Interactions/Switches/Gates/Not")]
public class SwitchNotGate : Switch {
	public Switch parentSwitch = null;
	
	public override bool SwitchState
	{
		set
		{
			curSwitchState = value;
		}
		
		get
		{
			if (parentSwitch) {
				return !parentSwitch.SwitchState;
			} else {
				return curSwitchState;
			}
		}
	}
}
