/*
 * Reports true when any parent is on. Every parent is read, since |= does not short-circuit. With
 * no parents it returns the stored value.
 */
using UnityEngine;

[AddComponentMenu("Interactions/Switches/Gates/Or")]
public class SwitchOrGate : Switch {
	public Switch[] parentSwitches;
	
	public override bool SwitchState
	{
		set
		{
			curSwitchState = value;
		}
		
		get
		{
			if (parentSwitches != null && parentSwitches.Length > 0) {
				bool switchTotal = parentSwitches[0].SwitchState;
				
				for (int i = 1; i < parentSwitches.Length; i++) {
					switchTotal |= parentSwitches[i].SwitchState;
				}
				
				return switchTotal;
			} else {
				return curSwitchState;
			}
		}
	}
}
