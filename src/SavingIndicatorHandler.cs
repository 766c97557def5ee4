/*
 * Plays a swoop tween to show a saving indicator and remembers that it was shown. OnDespawned
 * rewinds and disables the tween, so the next ShowUI starts from the beginning.
 */
using UnityEngine;

public class SavingIndicatorHandler : MonoBehaviour
{
	public UITweener swoopTween = null;
	
	private bool hasBeenShown = false;
	
	public bool HasBeenShown
	{
		get
		{
			return hasBeenShown;
		}
	}
	
	public void OnSpawned()
	{
	}
	
	public void OnDespawned()
	{
		if(swoopTween == null)
		{
			return;
		}
		
		swoopTween.ResetToBeginning();
		swoopTween.enabled = false;
	}
	
	public void ShowUI(GameObject notifyWhenFinished = null, string messageWhenFinished = "ShowFinished")
	{
		if(swoopTween == null)
		{
			return;
		}
		
		if (notifyWhenFinished == null)
		{
			notifyWhenFinished = this.gameObject;
			// When the receiver defaults, the message is forced to "ShowFinished" whatever was
			// passed.
			messageWhenFinished = "ShowFinished";
		}
		
		swoopTween.enabled = true;
		swoopTween.eventReceiver = notifyWhenFinished;
		swoopTween.callWhenFinished = messageWhenFinished;
		swoopTween.PlayForward();
		
		// Set on every show and never cleared in this class, so HasBeenShown stays true across
		// despawns.
		hasBeenShown = true;
	}

	public void ShowFinished()
	{

	}
}
