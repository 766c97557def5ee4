/*
 * Requests a temporary cinematic camera when the watched switch turns on, but only once
 * initialDelay has counted down to zero in world-scaled time.
 */
using UnityEngine;

[AddComponentMenu("Interactions/Switches/Logic/Cinematic Camera")]
public class CinematicCameraLogic : OnAndOffLogic {
	public string cameraPositionerName;
	
	public float initialDelay;
	public float cameraLifetime = 2;
	
	private string cameraType = CameraManager.RevealCinematicCameraName;
	
	public override void Start () {
		base.Start();
	}
	
	public override void Update () {
		base.Update();
		
		float timeFactor = Time.deltaTime * ConstantsManager.WorldTimeScale;
		
		initialDelay -= timeFactor;
		// Clamping to exactly zero is what lets SwitchTurnedOn test with ==; a turn-on while the
		// delay is still running is dropped, not queued.
		if (initialDelay <= 0) {
			initialDelay = 0;
		}
	}
	
	protected override void SwitchTurnedOn () {
		base.SwitchTurnedOn();
		
		if (initialDelay == 0) {
			CameraManager.GetTemporaryCinematicCamera (cameraType, cameraPositionerName, cameraLifetime, true);
		}
	}
}
