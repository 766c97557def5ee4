/*
 * A switch whose state follows whether a StuffSensitiveRegion is occupied, animating a button mesh
 * down by SwitchDepressionAmount when on and back up when off, and playing a sound on each change.
 * The mesh placement in Awake and the easing in Update both use the same raised and depressed
 * heights.
 */
using UnityEngine;

[AddComponentMenu("Interactions/Switches/Floor Switch")]
public class FloorSwitch : Switch {
	private const float SwitchDepressionAmount = 0.4f;
	private const float SwitchMoveTime = 0.5f;
	
	public GameObject switchMeshObj;
	
	/// <summary>
	/// Seconds left in the current press or release animation; each SwitchOn or SwitchOff restarts
	/// it at SwitchMoveTime.
	/// </summary>
	private float curSwitchBlendTime = 0;

	public AudioClip buttonSound;

	public StuffSensitiveRegion buttonListener;

	public override void Awake () {
		base.Awake();
		
		if (switchMeshObj != null) {
			Vector3 localPos = switchMeshObj.transform.localPosition;
			if (defaultSwitchState) {
				localPos.y = -SwitchDepressionAmount;
			}
			else {
				localPos.y = 0;
			}
			switchMeshObj.transform.localPosition = localPos;
		}
	}
	
	public override void Update () {
		base.Update();
		
		if (curSwitchBlendTime > 0 && switchMeshObj != null) {
			float timeFactor = Time.deltaTime * ConstantsManager.WorldTimeScale;
			
			curSwitchBlendTime -= timeFactor;
			if (curSwitchBlendTime <= 0) {
				curSwitchBlendTime = 0;
			}
			
			// t is the fraction of the animation still remaining, running from 1 down to 0.
			float t = curSwitchBlendTime / SwitchMoveTime;
			Vector3 meshPos = switchMeshObj.transform.localPosition;
			if (SwitchState) {
				// Pressing uses 1 - 2t², which Mathf.Lerp clamps to 0..1, so the mesh holds still
				// until about 29% of the time has passed and then drops; at t 0.5 the weight is
				// 0.5 and y is -0.2.
				t *= t;
				t += t;
				t = 1-t;
				
				meshPos.y = Mathf.Lerp(0, -SwitchDepressionAmount, t);
			}
			else {
				// Releasing uses (1 - t)², starting slow and speeding up; at t 0.5 the weight is
				// 0.25 and y is -0.3.
				t = 1-t;
				t *= t;

				meshPos.y = Mathf.Lerp(-SwitchDepressionAmount, 0, t);
			}
			
			switchMeshObj.transform.localPosition = meshPos;
		}
	}

	protected override void SwitchSync () {
		if (buttonListener == null) {
			base.SwitchSync();
			return;
		}

		// Copies occupancy into the state; the base Update then sees the difference and fires
		// SwitchOn or SwitchOff in the same call.
		SwitchState = buttonListener.IsOccupied;
		base.SwitchSync();
	}
	
	protected override void SwitchOn () {
		base.SwitchOn();
		
		curSwitchBlendTime = SwitchMoveTime;

		AudioSourceEx.PlayClipAtPointModulated(buttonSound,
			gameObject.transform.position,
			0.95f, 1, 0.95f, 1, 10, 500, false);
	}
	
	protected override void SwitchOff () {
		base.SwitchOff();
		
		curSwitchBlendTime = SwitchMoveTime;

		AudioSourceEx.PlayClipAtPointModulated(buttonSound,
			gameObject.transform.position,
			0.95f, 1, 0.95f, 1, 10, 500, false);
	}
}
