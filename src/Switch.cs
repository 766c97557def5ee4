/*
 * Base on/off switch: subclasses or other objects set SwitchState, and Update turns changes into
 * SwitchOn or SwitchOff calls, shows the matching on or off mesh, and lets SwitchSync pull state
 * from an outside source while it is steady. With stateIsSaved, the state is written to
 * persistence on each change and read back as the default in Awake and OnSpawned.
 */
using UnityEngine;

[AddComponentMenu("Interactions/Switches/Switch")]
public class Switch : MonoBehaviour {
	protected bool curSwitchState = false;
	public virtual bool SwitchState { get { return curSwitchState; } set { curSwitchState = value; } }
	
	/// <summary>
	/// The state seen by the last Update; a difference from SwitchState is what triggers SwitchOn
	/// or SwitchOff.
	/// </summary>
	protected bool lastSwitchState = false;
	
	public bool defaultSwitchState = false;

	public bool stateIsSaved = false;
	
	public GameObject switchOnMesh;
	public GameObject switchOffMesh;
	
	public virtual void OnSpawned () {
		RestoreSwitchState();
		
		// Only the current state is reset, not lastSwitchState, so if the restored default differs
		// from the state before despawn, the next Update fires SwitchOn or SwitchOff.
		curSwitchState = defaultSwitchState;
	}

	public virtual void OnDespawned () {
	}
	
	public virtual void Awake () {
		RestoreSwitchState();
		
		// Setting both to the default means no on or off event fires for the starting state.
		lastSwitchState = defaultSwitchState;
		SwitchState = defaultSwitchState;
	}
	
	public virtual void Update() {
		// A switch must stay the same for one frame before it can truly be considered 'off' or 'on'.
		if (lastSwitchState == SwitchState) {
			SwitchSync();
		}
		
		// A state set by SwitchSync just above is reported in this same call.
		if (lastSwitchState != SwitchState) {
			if (SwitchState) {
				SwitchOn();
			}
			else {
				SwitchOff();
			}
				
			lastSwitchState = SwitchState;
		}
		
		if (SwitchState) {
			if (switchOnMesh != null && switchOnMesh.activeSelf == false) {
				switchOnMesh.SetActive(true);
			}
			if (switchOffMesh != null && switchOffMesh.activeSelf == true) {
				switchOffMesh.SetActive(false);
			}
		}
		else {
			if (switchOffMesh != null && switchOffMesh.activeSelf == false) {
				switchOffMesh.SetActive(true);
			}
			if (switchOnMesh != null && switchOnMesh.activeSelf == true) {
				switchOnMesh.SetActive(false);
			}
		}
	}
	
	private void RestoreSwitchState () {
		if (stateIsSaved == false) {
			return ;
		}
		
		int tempState = 0;
		if (PersistenceManager.TryGetObjectState(gameObject, out tempState))
		{
			// Any positive saved value means on, zero or negative means off; with no saved value
			// the inspector default stays.
			if (tempState > 0) {
				defaultSwitchState = true;
			}
			else {
				defaultSwitchState = false;
			}
		}
	}
	
	private void SaveSwitchState () {
		if (stateIsSaved == false) {
			return ;
		}
		
		int tempState = 0;
		// Saved as 1 for on and 0 for off.
		if (SwitchState) {
			tempState = 1;
		}
		PersistenceManager.SetObjectState(gameObject, tempState);
	}
	
	protected virtual void SwitchSync () {
	}
	
	protected virtual void SwitchOn () {
		SaveSwitchState();
	}
	
	protected virtual void SwitchOff () {
		SaveSwitchState();
	}
}
