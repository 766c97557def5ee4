/*
 * Raises a door mesh by OpenHeightForDoor when a parent switch turns on and lowers it when it
 * turns off, easing over TimeToOpenDoor seconds of world-scaled time. Opening also deactivates a
 * blocker object and closing reactivates it, each with an optional sound. SwitchInitialState sets
 * the starting state silently, and OpenDoor and CloseDoor can also be called directly.
 */
using UnityEngine;

[AddComponentMenu("Interactions/Switches/Logic/Sliding Door")]
public class SlidingDoorLogic : SwitchLogic {
	private const float TimeToOpenDoor = 0.5f;
	
	public AudioClip doorOpenSound;
	public AudioClip doorCloseSound;
	
	public Switch parentSwitch;
	
	public GameObject doorMeshObj;
	public GameObject doorBlockerObj;
	public float OpenHeightForDoor = 9.5f;
	
	private float doorLerpTime = 0;
	private bool lastSwitchState = false;
	
	/// <summary>
	/// The mesh's starting local y, captured in Start; door heights are added on top of it.
	/// </summary>
	private float doorMeshNeutralY;
	
	private bool isOpen = false;
	public bool IsOpen { get { return isOpen; } }
	
	public override void Start () {
		base.Start();
		
		if (doorMeshObj != null) {
			doorMeshNeutralY = doorMeshObj.transform.localPosition.y;
		}
	}
	
	public override void Update () {
		base.Update();
		
		float timeFactor = Time.deltaTime * ConstantsManager.WorldTimeScale;
		
		if (parentSwitch != null) {
			// Only edges act, so a direct OpenDoor or CloseDoor call holds until the switch next
			// changes.
			if (lastSwitchState == false && parentSwitch.SwitchState) {
				OpenDoor();
			}
			else if (lastSwitchState && parentSwitch.SwitchState == false) {
				CloseDoor ();
			}
			
			lastSwitchState = parentSwitch.SwitchState;
		}
		
		if (doorLerpTime > 0 && doorMeshObj != null) {
			doorLerpTime -= timeFactor;
			if (doorLerpTime < 0) {
				doorLerpTime = 0;
			}

			// t runs from 1 to 0 as time passes, and 1 - t² moves fast first and slows near the
			// end; halfway through opening, t is 0.5, the weight 0.75, and with the default 9.5
			// the door sits 7.125 up.
			float t = doorLerpTime / TimeToOpenDoor;
			t *= t;
			t = 1 - t;
				
			float heightTarget = 0;
			if (IsOpen) {
				heightTarget = Mathf.Lerp(0, OpenHeightForDoor, t);
			}
			else {
				heightTarget = Mathf.Lerp(OpenHeightForDoor, 0, t);
			}
			
			Vector3 newPos = doorMeshObj.transform.localPosition;
			newPos.y = doorMeshNeutralY + heightTarget;
			doorMeshObj.transform.localPosition = newPos;
		}
	}
	
	protected override void SwitchInitialState () {
		base.SwitchInitialState();

		if (parentSwitch != null) {
			if (parentSwitch.SwitchState) {
				// Silent, so the starting state plays no sound, though the mesh still animates up
				// from its neutral height.
				OpenDoor(true);
			}
			else if (parentSwitch.SwitchState == false) {
				CloseDoor(true);
			}

			lastSwitchState = parentSwitch.SwitchState;
		}
	}
	
	public void OpenDoor (bool silent = false) {
		// Repeated calls are ignored, so sounds and the animation restart only on a real change.
		if (isOpen) {
			return ;
		}
		
		if (silent == false && doorOpenSound != null) {
			AudioSourceEx.PlayClipAtPointModulated(doorOpenSound,
				gameObject.transform.position, 0.95f, 1, 0.95f, 1, 10, 500, false);
		}
		
		if (doorBlockerObj != null) {
			doorBlockerObj.SetActive(false);
		}
		
		isOpen = true;
		doorLerpTime = TimeToOpenDoor;
	}
	
	public void CloseDoor (bool silent = false) {
		if (isOpen == false) {
			return ;
		}

		if (silent == false && doorCloseSound != null) {
			AudioSourceEx.PlayClipAtPointModulated(doorCloseSound,
				gameObject.transform.position, 0.95f, 1, 0.95f, 1, 10, 500, false);
		}
		
		if (doorBlockerObj != null) {
			doorBlockerObj.SetActive(true);
		}

		isOpen = false;
		doorLerpTime = TimeToOpenDoor;
	}
}
