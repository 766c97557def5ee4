/*
 * Animates a pooled chat-bubble arrow in and out with a scale tween and restarts an optional
 * bounce tween on show. Spawning shows the arrow, and once the hide tween finishes, HideFinished
 * returns it to the UI spawn pool.
 */
using UnityEngine;

public class ChatBubbleArrowUIHandler : MonoBehaviour
{
	private const float arrowTweenTime = 0.4f;

	public UITweener scaleTween;
	public UITweener bounceTween;

	// Functions //

	public void OnSpawned()
	{
		ShowUI(null, "ShowFinished");
	}

	public void OnDespawned()
	{
	}

	public void ShowUI(GameObject notifyWhenFinished = null, string messageWhenFinished = "ShowFinished")
	{
		if (scaleTween == null)
		{
			return;
		}

		if (notifyWhenFinished == null)
		{
			notifyWhenFinished = gameObject;
			messageWhenFinished = "ShowFinished";
		}

		// The tween gets no reset or endpoints here, so it plays forward from wherever it
		// currently is, and a show can take over a hide partway through.
		scaleTween.duration = arrowTweenTime;
		scaleTween.eventReceiver = notifyWhenFinished;
		scaleTween.callWhenFinished = messageWhenFinished;
		scaleTween.PlayForward();

		if (bounceTween)
		{
			bounceTween.ResetToBeginning();
		}
	}

	public void ShowFinished()
	{
	}

	public void HideUI(GameObject notifyWhenFinished = null, string messageWhenFinished = "HideFinished")
	{
		if (scaleTween == null)
		{
			return;
		}

		// Use default notifier if none specified.
		if (notifyWhenFinished == null)
		{
			notifyWhenFinished = gameObject;
			messageWhenFinished = "HideFinished";
		}

		scaleTween.duration = arrowTweenTime;
		scaleTween.eventReceiver = notifyWhenFinished;
		scaleTween.callWhenFinished = messageWhenFinished;
		scaleTween.PlayReverse();
	}

	public void HideFinished()
	{
		if (GUIManager.SpawnPoolUI == null)
		{
			return;
		}

		// After despawning, the arrow is reparented under the pool's transform so it no longer
		// follows its previous parent.
		GUIManager.SpawnPoolUI.Despawn(transform);
		transform.parent = GUIManager.SpawnPoolUI.transform;
	}
}
