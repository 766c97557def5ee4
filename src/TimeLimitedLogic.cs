/*
 * Limits ExecuteLogic to at most maxPerSecond runs per second of world-scaled time, with optional
 * gating by logicSwitch.
 */
using UnityEngine;

public class TimeLimitedLogic : SwitchLogic {
	public float maxPerSecond = 1;
	
	public bool randomizeInitialTime = false;
	
	private float timeUntilLogicAllowed = 0;
	private bool lastSwitchState = false;
	
	public Switch logicSwitch;
	
	// Use this for initialization
	public override void Awake () {
		base.Awake();
		timeUntilLogicAllowed = 0;
		
		if (randomizeInitialTime && maxPerSecond > 0) {
			// Spreads out the first run, e.g. maxPerSecond 4 starts somewhere between 0 and 0.25
			// seconds.
			timeUntilLogicAllowed = Random.Range(0, 1.0f/maxPerSecond);
		}
	}
	
	// Update is called once per frame
	public override void Update () {
		float deltaTime = Time.deltaTime * ConstantsManager.WorldTimeScale;
		timeUntilLogicAllowed -= deltaTime;
		
		
		if (timeUntilLogicAllowed <= 0) {
			if (maxPerSecond > 0) {
				timeUntilLogicAllowed = 1.0f/maxPerSecond;
			}
			
			bool doLogic = true;
			
			if (logicSwitch != null) {
				doLogic = logicSwitch.SwitchState;
				
				// With maxPerSecond 0 the timer never resets, so the check runs every frame and
				// only fires on the switch's off-to-on edge.
				if (maxPerSecond == 0) {
					doLogic = false;
					if (!lastSwitchState && logicSwitch.SwitchState) {
						doLogic = true;
					}
				}
				
			}
			
			if (doLogic) {
				ExecuteLogic(deltaTime);
			} else {
				// A blocked run leaves the timer at zero, so the check repeats next frame.
				timeUntilLogicAllowed = 0.0f;
			}
			
			if (logicSwitch != null) {
				lastSwitchState = logicSwitch.SwitchState;
			}
		}
		
		base.Update();
	}
	
	protected virtual void ExecuteLogic(float deltaTime) {
		
	}
}
