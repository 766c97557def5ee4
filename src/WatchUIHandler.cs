using UnityEngine;
using PathologicalGames;

/// <summary>
/// Handles UI for the watch.
/// </summary>
public class WatchUIHandler : MonoBehaviour 
{
	private const float WatchTweenTime = 0.4f;
	
	public UITweener scaleTween;
	public Transform bigHandMount;
	
	//----------------------------------
	// Class Methods
	//----------------------------------
	
	/// <summary>
    /// Called by PathologicalGames.SpawnPool when it spawns this object.
    /// </summary>
	public void OnSpawned()
	{
	}
	
	/// <summary>
    /// Called by PathologicalGames.SpawnPool when it despawns this object.
    /// </summary>
	public void OnDespawned()
	{
	}


	//Updates
	void Update()
	{
		//All we need to do in the watch is update our big hand
		Quaternion bigHandRot = Quaternion.Euler(0.0f, 0.0f, -360.0f * (float)ConstantsManager.CurBoxianNumericalTime);
		// Each whole unit of ConstantsManager.CurBoxianNumericalTime is one full turn about world
		// Z. For example, 0.25 gives a −90° rotation.
		bigHandMount.rotation = bigHandRot;
	}
	
	public void SetTargetSoul(Soul newSoul)
	{
	
	}
	
	
	//Shows the UI at a clean scale. If notifyWhenFinished is null, the message goes to this object - otherwise, messageWhenFinished is sent to
	//notifyWhenFinished as a string.
	public void ShowUI(GameObject notifyWhenFinished = null, string messageWhenFinished = "ShowFinished")
	{
		// With no tween set, nothing is shown and no finish message is sent.
		if (scaleTween == null)
			return;
	
		if (notifyWhenFinished == null)	//If null, notify ourselves
		{
			// A custom message name applies only with a non-null receiver; otherwise the message
			// becomes "ShowFinished" here.
			notifyWhenFinished = gameObject;
			messageWhenFinished = "ShowFinished";
		}
	
		//Configure tween
		scaleTween.duration = WatchTweenTime;
		scaleTween.eventReceiver = notifyWhenFinished;
		scaleTween.callWhenFinished = messageWhenFinished;
		// Show and hide share one tween, so both take WatchTweenTime seconds.
		scaleTween.PlayForward();
	}

	/// <summary>
	/// The default finish receiver for ShowUI. It does nothing.
	/// </summary>
	public void ShowFinished()
	{
	
	}
	
	
	//Hides the UI seamlessly. If notifyWhenFinished is null, the message goes to this object - otherwise, messageWhenFinished is sent to
	//notifyWhenFinished as a string.
	public void HideUI(GameObject notifyWhenFinished = null, string messageWhenFinished = "HideFinished")
	{
		
		if (scaleTween == null)
			return;
			
		if (notifyWhenFinished == null)	//If null, notify ourselves
		{
			notifyWhenFinished = gameObject;
			// With a null receiver, the message always becomes "HideFinished".
			messageWhenFinished = "HideFinished";
		}
	
		//Configure tween
		scaleTween.duration = WatchTweenTime;
		scaleTween.eventReceiver = notifyWhenFinished;
		scaleTween.callWhenFinished = messageWhenFinished;
		// Plays the same scale tween backwards.
		scaleTween.PlayReverse();
	}
	
	public void HideFinished()
	{
	
	
	}
}
