/*
 * Turns a damage area and its particle emission on or off to follow the linked switch's on and off
 * edges reported by OnAndOffLogic, and sets the starting state from that switch when one is
 * linked.
 */
using UnityEngine;

[AddComponentMenu("Interactions/Switches/Logic/Damage Floor")]
public class DamageFloorLogic : OnAndOffLogic {
	public ParticleSystem damageParticles;
	public GameObject damageRegion;
	
	/// <summary>
	/// Either reference may be left empty; each is touched only when assigned.
	/// </summary>
	private void FloorEnabled () {
		if (damageParticles != null) {
			damageParticles.enableEmission = true;
		}
		if (damageRegion != null) {
			damageRegion.SetActive(true);
		}
	}
	
	private void FloorDisabled () {
		if (damageParticles != null) {
			damageParticles.enableEmission = false;
		}
		if (damageRegion != null) {
			damageRegion.SetActive(false);
		}
	}
	
	protected override void SwitchInitialState () {
		base.SwitchInitialState();
		
		if (logicSwitch != null) {
			if (logicSwitch.SwitchState) {
				FloorEnabled();
			}
			else {
				FloorDisabled();
			}
		}
		else {
			// With no linked switch the floor starts enabled, and since OnAndOffLogic only reports
			// edges of a linked switch, it stays enabled.
			FloorEnabled();
		}
	}
	
	protected override void SwitchTurnedOn () {
		base.SwitchTurnedOn();
		
		FloorEnabled();
	}

	protected override void SwitchTurnedOff () {
		base.SwitchTurnedOff();
		
		FloorDisabled();
	}
}
