/*
 * Steps a single lit switch around switchSet, turning the current one off and the next on at even
 * intervals while an optional parent switch is on. The whole loop takes switchLoopTime, so each
 * step lasts switchLoopTime divided by the set size, e.g. 1 second over 4 switches gives 0.25
 * seconds.
 */
using UnityEngine;

[AddComponentMenu("Interactions/Switches/Sequence Logic")]
public class SequenceLogic : SwitchLogic {
	public Switch[] switchSet;
	
	public bool resetSequenceOnOff = false;
	public float switchLoopTime = 1.0f;
	
	private float timeUntilChange = 0;
	private int curSwitchIndex = 0;
	
	public Switch parentSwitch;

	public override void Awake () {
		base.Awake();
	}

	public override void Update () {
		base.Update();
		
		if (switchSet == null || switchSet.Length == 0) {
			return ;
		}
		
		float deltaTime = Time.deltaTime * ConstantsManager.WorldTimeScale;
		
		timeUntilChange -= deltaTime;
		if (timeUntilChange <= 0) {
			timeUntilChange = switchLoopTime / switchSet.Length;
			
			bool isTurnedOn = true;
			if (parentSwitch != null) {
				isTurnedOn = parentSwitch.SwitchState;
			}
			
			if (isTurnedOn) {
				// Null entries are skipped but still take a step; the first step turns index 0 off
				// and index 1 on.
				if (switchSet[curSwitchIndex] != null) {
					switchSet[curSwitchIndex].SwitchState = false;
				}
				
				curSwitchIndex ++;
				if (curSwitchIndex >= switchSet.Length) {
					curSwitchIndex = 0;
				}
				
				if (switchSet[curSwitchIndex] != null) {
					switchSet[curSwitchIndex].SwitchState = true;
				}
			}
			else {
				// While off, optionally clear every switch and restart at index 0; zeroing the
				// timer makes the sequence resume on the first frame the parent is back on.
				if (resetSequenceOnOff) {
					for (int i = 0; i < switchSet.Length; i ++) {
						if (switchSet[i] != null) {
							switchSet[i].SwitchState = false;
						}
					}
					
					curSwitchIndex = 0;
				}
				
				timeUntilChange = 0;
			}
		}
	}
}
