/*
 * Switch whose on state is the inverse of a BreakWhenShot object's broken flag, reading the flag
 * while steady and writing it back on each change.
 */
using UnityEngine;

[AddComponentMenu("Interactions/Switches/Shootable Switch")]
public class ShootableSwitch : Switch {
	public BreakWhenShot shootableObj;
	
	public override void OnSpawned () {
		base.OnSpawned();
		
		if (shootableObj != null) {
			// A switch that defaults on starts unbroken; one that defaults off starts broken.
			shootableObj.isBroken = !defaultSwitchState;
		}
	}
	
	public override void Awake () {
		base.Awake();
		
		if (shootableObj != null) {
			shootableObj.isBroken = !defaultSwitchState;
		}
	}
	
	protected override void SwitchSync () {
		// Breaking the object turns the switch off within the same Update.
		SwitchState = !shootableObj.isBroken;
		base.SwitchSync();
	}
	
	protected override void SwitchOn () {
		base.SwitchOn();
		
		shootableObj.isBroken = false;
	}
	
	protected override void SwitchOff () {
		base.SwitchOff();
		
		shootableObj.isBroken = true;
	}
}
