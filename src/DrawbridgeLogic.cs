/*
 * Reveals or hides a row of bridge pieces one at a time, every TimePerBridgeUpdate seconds,
 * choosing a hide or show target and a sweep direction from up to two switches. Update waits out
 * the timer, recomputes the target from the switches, then calls one sweep routine that flips the
 * first mismatched piece from its starting end. The fully-deployed flags record a pass that found
 * nothing to flip, so later calls return at once until the target changes.
 */
using UnityEngine;

[AddComponentMenu("Interactions/Switches/Logic/Drawbridge")]
public class DrawbridgeLogic : SwitchLogic {
	private const float TimePerBridgeUpdate = 0.2f;
	
	public Switch leftSwitch;
	public Switch rightSwitch;
	
	public DisappearWhenShot[] bridgePieces;
	
	/// <summary>
	/// While above zero, Update only counts down, so with five pieces a full sweep takes about one
	/// second.
	/// </summary>
	private float timeToBridgeUpdate = 0;
	private bool shouldDeployToLeft = false;
	private bool shouldHide = false;
	private bool isFullyDeployedVis = false;
	private bool isFullyDeployedInvis = false;
	
	public override void OnSpawned () {
		base.OnSpawned();
	}
	
	public override void OnDespawned () {
		base.OnDespawned();
	}
	
	public override void Awake () {
		base.Awake();
	}
	
	public override void Update () {
		base.Update();
		
		if (timeToBridgeUpdate > 0) {
			float timeFactor = Time.deltaTime * ConstantsManager.WorldTimeScale;
			
			timeToBridgeUpdate -= timeFactor;
			if (timeToBridgeUpdate <= 0) {
				timeToBridgeUpdate = 0;
			}
		}
		if (timeToBridgeUpdate > 0) {
			return;
		}
		
		if (leftSwitch != null) {
			if (rightSwitch != null) {
				// Exactly one switch on gives a hiding sweep: right on starts at index 0, left on
				// starts from the last index.
				if (leftSwitch.SwitchState == false && rightSwitch.SwitchState) {
					shouldDeployToLeft = true;
					shouldHide = true;
				}
				else if (leftSwitch.SwitchState && rightSwitch.SwitchState == false) {
					shouldDeployToLeft = false;
					shouldHide = true;
				}
				else {
					// Both switches equal: both on shows, both off hides. When going from hiding
					// to showing, the sweep direction is reversed from the one used to hide.
					if (shouldHide && shouldHide != !leftSwitch.SwitchState) {
						shouldDeployToLeft = !shouldDeployToLeft;
					}
					shouldHide = !leftSwitch.SwitchState;
				}
			}
			else {
				// Only a left switch: off hides starting from the last index, on shows starting
				// from index 0.
				if (leftSwitch.SwitchState == false) {
					shouldDeployToLeft = false;
					shouldHide = true;
				}
				else {
					shouldDeployToLeft = true;
					shouldHide = false;
				}
			}
		}
		else {
			if (rightSwitch != null) {
				// Only a right switch: off hides starting from index 0, on shows starting from the
				// last index.
				if (rightSwitch.SwitchState == false) {
					shouldDeployToLeft = true;
					shouldHide = true;
				}
				else {
					shouldDeployToLeft = false;
					shouldHide = false;
				}
			}
			else {
				// No switches: show, starting from the last index.
				shouldDeployToLeft = false;
				shouldHide = false;
			}
		}
		
		if (shouldDeployToLeft) {
			DeployLeftToRight(shouldHide);
		}
		else {
			DeployRightToLeft(shouldHide);
		}
	}
	
	private void DeployLeftToRight (bool shouldHideBlocks) {
		if ((isFullyDeployedVis && shouldHideBlocks == false) ||
			(isFullyDeployedInvis && shouldHideBlocks))
		{
			return;
		}
		
		// Assumes the pass will finish; the loop clears both flags again if it still finds a piece
		// to flip.
		if (shouldHideBlocks) {
			isFullyDeployedInvis = true;
			isFullyDeployedVis = false;
		}
		else {
			isFullyDeployedInvis = false;
			isFullyDeployedVis = true;
		}
		
		for (int i = 0; i < bridgePieces.Length; i ++) {
			// Only one piece changes per call and the timer restarts, so the next piece waits for
			// the next interval.
			if (bridgePieces[i].ForceDisappear != shouldHideBlocks) {
				bridgePieces[i].ForceDisappear = shouldHideBlocks;
				timeToBridgeUpdate = TimePerBridgeUpdate;
				
				isFullyDeployedInvis = false;
				isFullyDeployedVis = false;
				break;
			}
		}
	}
	
	private void DeployRightToLeft (bool shouldHideBlocks) {
		if ((isFullyDeployedVis && shouldHideBlocks == false) ||
			(isFullyDeployedInvis && shouldHideBlocks))
		{
			return;
		}
		
		if (shouldHideBlocks) {
			isFullyDeployedInvis = true;
			isFullyDeployedVis = false;
		}
		else {
			isFullyDeployedInvis = false;
			isFullyDeployedVis = true;
		}
		
		// Same as DeployLeftToRight, but scanning from the last piece down to index 0.
		for (int i = bridgePieces.Length-1; i > -1; i --) {
			if (bridgePieces[i].ForceDisappear != shouldHideBlocks) {
				bridgePieces[i].ForceDisappear = shouldHideBlocks;
				timeToBridgeUpdate = TimePerBridgeUpdate;
				
				isFullyDeployedInvis = false;
				isFullyDeployedVis = false;
				break;
			}
		}
		
	}
}
