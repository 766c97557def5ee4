/*
 * Links a switch to a torch. Awake and OnSpawned set the torch to defaultSwitchState, SwitchOn and
 * SwitchOff light or douse it, and SwitchSync copies the torch's state back into SwitchState.
 */
using UnityEngine;

[AddComponentMenu("Interactions/Switches/Torch Switch")]
public class TorchSwitch : Switch {
	public IgniteWhenShot torchObj;
	
	
	public override void OnSpawned() {
		base.OnSpawned();
		
		if (torchObj != null) {
			torchObj.IsIgnited = defaultSwitchState;
		}
	}
	
	public override void Awake() {
		base.Awake();
		
		if (torchObj != null) {
			torchObj.IsIgnited = defaultSwitchState;
		}
	}
	
	protected override void SwitchSync() {
		SwitchState = torchObj.IsIgnited;
		
		base.SwitchSync();
	}
	
	protected override void SwitchOn() {
		base.SwitchOn ();
		
		torchObj.IsIgnited = true;
		
	}
	
	protected override void SwitchOff() {
		base.SwitchOff();
		torchObj.IsIgnited = false;
	}
	
}
