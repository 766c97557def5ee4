using UnityEngine;
using System.Collections.Generic;
using System;

public class PerformanceManager : MonoBehaviour {
	
	/// <summary>
	///  Singleton instance of this class
	/// </summary>
	private static PerformanceManager singleton;
	
	#region FPS 
	private const int framerateHistorySize = 50;
	private float averageFPS;
	private float lastRealTime;
	/// <summary>
	/// History of recent framerates, used to smooth out stuttering frames
	/// </summary>
	private LinkedList<float> framerateHistory = new LinkedList<float>();
	
	/// <summary>
	/// Max time that we'll accept as a valid delta between frames.
	/// This eliminates frames taking a really long time scaling up FPS
	/// down to the level of how long frames could be before we would
	/// start the process of dropping frames
	/// </summary>
	private const float maxReportedTimeDelta = 1.0f;
	
	/// <summary>
	/// The smallest time delta used for any given frame.
	/// </summary>
	private const float minReportedTimeDelta = (1.0f/255.0f);
	#endregion FPS
	
	/// <summary>
	/// Rendering path selected for the current quality level
	/// </summary>
	private RenderingPath renderPath = RenderingPath.Forward;

	public static float AverageFPS { get { return (singleton == null)? 0.0f : singleton.averageFPS; } }
	public static RenderingPath RenderPath { get { return (singleton == null)? RenderingPath.Forward : singleton.renderPath; } }
	
	/// <summary>
	/// Is called to update singleton after any external (i.e., UI) change
	/// </summary>
	static public void UpdateForQualitySetting() {
		if (singleton == null) {
			return;
		}
		
		// Quality levels 0 and 1 force Forward; anything higher defers to the player settings.
		if (QualitySettings.GetQualityLevel() <= 1) {
			// Very Low or Low, using Forward rendering path
			if (singleton.renderPath != RenderingPath.Forward) {
				singleton.renderPath = RenderingPath.Forward;
			}
		} else {
			// Medium or higher, using the rendering path from the player settings
			if (singleton.renderPath != RenderingPath.UsePlayerSettings) {
				singleton.renderPath = RenderingPath.UsePlayerSettings;
			}
		}
	}
	
	// Use this for initialization
	public void Awake () {
		if (singleton != null && singleton != this) {
			DebugConsole.LogWarning("Warning: Duplicate singleton manager found");
			Destroy(gameObject);
			return;
		}
		singleton = this;
		
		UpdateForQualitySetting();
	}
	
	// Update is called once per frame
	void Update () {
		UpdateFramerate();
	}
	
	/// <summary>
	/// Updates the framerate by recording the framerate in a linked
	/// list of all recorded framerates of size framerateHistorySize,
	/// and then setting averageFPS to the average of all those values.
	/// 
	/// This ALSO clamps the range of deltaTime to ensure no time
	/// difference is too large relative to regular framerates, and
	/// no framerate is so high that we risk losing ANY time at all.
	/// </summary>
	private void UpdateFramerate() {
		// Deltatime needs smoothing due to time-per-frame jitters
		// https://docs.unity3d.com/ScriptReference/Time-deltaTime.html
		if (lastRealTime == 0) {
			lastRealTime = Time.realtimeSinceStartup;
		}
		
		float deltaTime = Time.realtimeSinceStartup - lastRealTime;
		lastRealTime = Time.realtimeSinceStartup;

		// A non-positive delta would give an infinite or negative FPS, so the frame is not
		// recorded.
		if (deltaTime <= 0.0f) {
			return;
		} else if (deltaTime < minReportedTimeDelta) {
			deltaTime = minReportedTimeDelta; //Avoid division by zero
		} else if (deltaTime > maxReportedTimeDelta) {
			deltaTime = maxReportedTimeDelta;
		}

		// Drops the oldest sample; on the first recorded frame the list is empty and the loop
		// fills all 50 slots with that frame's FPS, so the average starts at that value rather
		// than ramping up from zero.
		if (framerateHistory.Count > 0) {
			framerateHistory.RemoveLast();
		}
		while (framerateHistory.Count < framerateHistorySize) {
			framerateHistory.AddFirst(1.0f/deltaTime);
		}

		float totalFPS = 0.0f;
		foreach (float fps in framerateHistory) {
			 totalFPS = totalFPS + fps;
		}
		// The divisor is the fixed history size, which is correct because the loop above always
		// leaves exactly 50 samples.
		averageFPS = totalFPS / (float)framerateHistorySize;
	}
}
