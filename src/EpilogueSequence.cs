/*
 * Steps through a series of epilogue vignettes, switching cinematic cameras on player input or
 * after each vignette's delay, and loads the title screen after the last one. Each vignette start
 * resets three timers: a one-second input lockout, its auto-advance delay, and a two-second wait
 * before its group is told to unlock achievements.
 */
using UnityEngine;

public class EpilogueSequence : MonoBehaviour {
	const float SkipAllowedTime = 1.0f;
	const float AchievementsDelay = 2.0f;
	
	public float[]		vignetteDelays  = null;
	public GameObject[]	vignetteCameras	= null;
	public GameObject[] vignetteGroups  = null;
	int curVignetteIndex                = 0;
	float timeToSkipAllowed				= 0.0f;
	float timeToAutoChange              = 0.0f;
	float timeToAchievements            = 0.0f;
	
	void Start() {
		timeToAchievements = AchievementsDelay;
		timeToSkipAllowed = SkipAllowedTime;
		timeToAutoChange = vignetteDelays[0];
		for (int i = 0; i < vignetteCameras.Length; ++i) {
			vignetteCameras[i].SetActive(false);
		}
	}
	
	void Update() {
		float dT = Time.deltaTime;
		// Clamping the step keeps a long frame hitch from skipping a vignette's lockout or delay
		// in one jump.
		if (dT > 0.1f) { dT = 0.1f; }
		
		timeToSkipAllowed -= dT;
		timeToAutoChange  -= dT;
		
		bool doChangeVignette = false;
		
		if (InputManager.ActionDown) {
			doChangeVignette = true;
		}
		
		if (timeToSkipAllowed > 0.0f) {
			doChangeVignette = false;
		}
		
		// The auto-advance timer overrides the input lockout.
		if (timeToAutoChange<0.0f) {
			doChangeVignette = true;
		}
		
		if (timeToAchievements > 0.0f) {
			timeToAchievements -= dT;
			if (timeToAchievements <= 0.0f) {
				// Zeroing the timer stops the broadcast from repeating within the same vignette.
				timeToAchievements = 0.0f;
				vignetteGroups[curVignetteIndex].BroadcastMessage("UnlockAchievements", SendMessageOptions.DontRequireReceiver);
			}
		}
		
		if (doChangeVignette) {  
			curVignetteIndex++;
			// vignetteDelays must be at least as long as vignetteCameras. With three cameras, the
			// index moves to 1, then 2, and the third change loads the title screen.
			if (curVignetteIndex < vignetteCameras.Length) {
				CameraManager.AddCinematicCamera(this.gameObject, vignetteCameras[curVignetteIndex]);
				
				timeToAchievements     = AchievementsDelay;
				timeToSkipAllowed      = SkipAllowedTime;
				timeToAutoChange       = vignetteDelays[curVignetteIndex];
				
				// Only the group two vignettes back is deactivated, so the group just left stays
				// active.
				if (curVignetteIndex - 2 >= 0) {
					vignetteGroups[curVignetteIndex - 2].SetActive(false);
				}
				
			} else {
				Application.LoadLevel("Title Screen");
			}
		}
	}
}
