/*
 * Setting the state pushes the same value to each member and stores it; reading returns only the
 * stored value.
 */
using UnityEngine;

[AddComponentMenu("Interactions/Switches/Switch Set")]
public class SwitchSet : Switch {
	public Switch[] switchSet;
	
	public override bool SwitchState
	{
		get
		{
			return curSwitchState;
		}
		
		set
		{
			if (switchSet != null) {
				for (int i = 0; i < switchSet.Length; i++) {
					switchSet[i].SwitchState = value;
				}
			}
			
			curSwitchState = value;
		}
	}
}
