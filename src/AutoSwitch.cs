/*
 * Toggles its own switch state on a timer, holding each state for timeSpentOn or timeSpentOff
 * seconds of world-scaled time, then lets the base Switch turn each change into on or off events.
 */
using UnityEngine;

[AddComponentMenu("Interactions/Switches/Auto Switch")]
public class AutoSwitch : Switch {
	public float timeOffset = 0;
	public float timeSpentOn = 0;
	public float timeSpentOff = 1;
	
	public bool randomizeInitialTime = true;

	private float timeUntilChange;
	
	public override void Awake () {
		base.Awake();
		
		// With randomizing, the first toggle lands anywhere within the current state's span, e.g.
		// timeSpentOff 1 gives a first flip between 0 and 1 seconds; otherwise timeOffset sets it.
		if (randomizeInitialTime) {
			if (SwitchState) {
				timeUntilChange = Random.Range(0, timeSpentOn);
			}
			else {
				timeUntilChange = Random.Range (0, timeSpentOff);
			}
		}
		else {
			timeUntilChange = timeOffset;
		}
	}
	
	public override void Update () {
		float timeFactor = Time.deltaTime * ConstantsManager.WorldTimeScale;
		
		timeUntilChange -= timeFactor;
		if (timeUntilChange <= 0) {
			// The state flips before base.Update runs, so the base sees and reports the change in
			// this same frame.
			SwitchState = !SwitchState;
			
			if (SwitchState) {
				timeUntilChange = timeSpentOn;
			}
			else {
				timeUntilChange = timeSpentOff;
			}
		}
		
		base.Update();
	}
}
