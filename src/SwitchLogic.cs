/*
 * Update calls SwitchInitialState every frame until the base version sets hasInitialState, so
 * overrides must call base.
 */
using UnityEngine;

public class SwitchLogic : MonoBehaviour {
	private bool hasInitialState = false;
	
	public virtual void OnSpawned() {
	}
	
	public virtual void OnDespawned() {
	}
	
	public virtual void Awake () {
	}
	
	public virtual void Start () {
	}
	
	public virtual void Update () {
		if (!hasInitialState) {
			SwitchInitialState();
		}
	}
	
	protected virtual void SwitchInitialState() {
		hasInitialState = true;
	}
}
