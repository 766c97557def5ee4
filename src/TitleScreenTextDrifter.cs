using System;
using UnityEngine;
using PathologicalGames;

/// <summary>
/// Handles moving the "press any key" object (drifting upwards for now)
/// </summary>
public class TitleScreenTextDrifter : MonoBehaviour 
{
	public GameObject dontMoveWhileActive;	//Turn this off after input
	public Vector3 driftDir;
	public float driftSpeed;

	//----------------------------------
	// Class Methods
	//----------------------------------
	
	void Start()
	{
		// Normalized once so driftSpeed is in units per second. A zero vector stays zero.
		driftDir.Normalize();
	}
	
	//Updates
	void Update()
	{
		if (dontMoveWhileActive != null && dontMoveWhileActive.activeInHierarchy == true)
			return;
	
		float curDelta = Time.deltaTime;
		
		//Clamp to min framerate of 10 if the device can't hack it (like mobile potentially)
		if (curDelta > 0.1f)
			curDelta = 0.1f;
	
		//Add to position
		Vector3 curPos = gameObject.transform.localPosition;
		// With delta capped at 0.1 s, one frame moves at most 0.1 × driftSpeed.
		curPos += (driftDir * driftSpeed * curDelta);
		gameObject.transform.localPosition = curPos;
	}
}
