/*
 * Switch that reports on only when every parent switch is on, e.g. parents on, off, on give off.
 */
using UnityEngine;

[AddComponentMenu("Interactions/Switches/Gates/And")]
public class SwitchAndGate : Switch {
	public Switch[] parentSwitches;
	public override bool SwitchState {
		get {
			if (parentSwitches != null && parentSwitches.Length > 0) {
				bool ret = parentSwitches[0].SwitchState;
				for (int i = 1; i < parentSwitches.Length; i ++) {
					ret = ret && parentSwitches[i].SwitchState;
				}
				
				return ret;
			}
			
			// With no parents it acts as a plain switch on the stored state; the setter only
			// matters in this case.
			return curSwitchState;
		}
		set {
			curSwitchState = value;
		}
	}
}
