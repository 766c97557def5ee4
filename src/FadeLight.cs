/*
 * Moves a light's intensity from startIntensity to endIntensity over fadeTime seconds of
 * world-scaled time, and restarts the fade on Start and on each pool spawn.
 */
using UnityEngine;

/// <summary>
/// A script for smoothly fading light intensity over time.
/// </summary>
public class FadeLight : MonoBehaviour {
	public Light lightComp = null;
	public float startIntensity = 1.0f;
	public float endIntensity = 0.0f;
	
	public float fadeTime = 1.0f;
	private float curTime = 0;
	
	public void OnSpawned() {
		if (lightComp == null) {
			return;
		}
		
		lightComp.intensity = startIntensity;
		curTime = 0;
	}
	
	public void OnDespawned() {
	}
	
	private void Start () {
		if (lightComp == null) {
			return;
		}
		
		lightComp.intensity = startIntensity;
		curTime = 0;
	}
	
	private void Update () {
		if (lightComp == null) {
			return;
		}
		
		float deltaTime = Time.deltaTime * ConstantsManager.WorldTimeScale;
		curTime += deltaTime;
		
		// E.g. fadeTime 2 after 1 world second gives t 0.5, halfway; t is capped at 1, so the
		// light then holds endIntensity.
		float t = curTime / fadeTime;
		if (t > 1.0f) {
			t = 1.0f;
		}
		
		lightComp.intensity = Mathf.Lerp(startIntensity, endIntensity, t);
	}
}
