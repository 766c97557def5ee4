/*
 * Base for logic that reacts to on and off edges of one linked switch, comparing its state each
 * frame with the value remembered from the previous frame.
 */
using UnityEngine;

public class OnAndOffLogic : SwitchLogic {
	/// <summary>
	/// Set only by the base SwitchTurnedOff, so with oneShot a subclass stops getting edges after
	/// its first on-then-off cycle, provided overrides call the base.
	/// </summary>
	private bool hasBeenTriggered = false;
	private bool lastSwitchState = false;
	public Switch logicSwitch;
	public bool oneShot = true;
	
	public override void Update () {
		base.Update();
		
		if (logicSwitch != null) {
			if (hasBeenTriggered == false || oneShot == false) {
				if (lastSwitchState == false && logicSwitch.SwitchState) {
					SwitchTurnedOn();
				}
				else if (lastSwitchState && logicSwitch.SwitchState == false) {
					SwitchTurnedOff();
				}
				
				lastSwitchState = logicSwitch.SwitchState;
			}
		}
	}
	
	protected override void SwitchInitialState () {
		base.SwitchInitialState();
		
		if (logicSwitch != null) {
			// Seeding from the switch keeps a switch that starts on from reporting a turn-on on
			// the first Update.
			lastSwitchState = logicSwitch.SwitchState;
		}
	}
	
	protected virtual void SwitchTurnedOn () {
	}
	
	protected virtual void SwitchTurnedOff () {
		hasBeenTriggered = true;
	}
}
