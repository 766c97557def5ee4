using UnityEngine;

public class HealthFlowerPetalUIHandler : MonoBehaviour 
{
	private const float petalTweenTime = 0.4f;

	public UITweener scaleTween;

	private bool petalEnabled;
	public bool PetalEnabled
	{
		get
		{
			return petalEnabled;
		}
		set
		{
			if (value != petalEnabled)
			{
				petalEnabled = value;

				if (petalEnabled)
				{
					scaleTween.duration = petalTweenTime;
					scaleTween.eventReceiver = null;

					scaleTween.PlayForward();
					scaleTween.ResetToBeginning();
					scaleTween.PlayForward();
				}
				else
				{
					scaleTween.duration = petalTweenTime;
					scaleTween.eventReceiver = null;

					scaleTween.PlayReverse();
					scaleTween.ResetToBeginning();
					scaleTween.PlayReverse();
				}
			}
		}
	}

	public void OnSpawned()
	{
		ShowUI();
	}

	public void OnDespawned()
	{
		// do nothing
	}

	public void ShowUI(GameObject notifyWhenFinished = null, string messageWhenFinished = "ShowFinished")
	{
		if (scaleTween == null)
		{
#if UNITY_EDITOR
			Debug.LogWarning("Set this HealthFlowerPetalUIHandler UI object up properly!");
#endif
			return;
		}

		if (notifyWhenFinished == null)
		{
			notifyWhenFinished = gameObject;
			messageWhenFinished = "ShowFinished";
		}

		// register a callback to hear when the animation has finished...
		scaleTween.duration = petalTweenTime;
		scaleTween.eventReceiver = notifyWhenFinished;
		scaleTween.callWhenFinished = messageWhenFinished;
		
		// play forward
		scaleTween.PlayForward();
		scaleTween.ResetToBeginning();
		scaleTween.PlayForward();

		petalEnabled = true;
	}

	public void ShowFinished()
	{
		// do nothing
	}

	public void HideUI(GameObject notifyWhenFinished = null, string messageWhenFinished = "HideFinished")
	{
		if (scaleTween == null)
		{
#if UNITY_EDITOR
			Debug.LogWarning("Set this HealthFlowerPetalUIHandler UI object up properly!");
#endif
			return;
		}

		if (notifyWhenFinished == null)
		{
			notifyWhenFinished = gameObject;
			messageWhenFinished = "HideFinished";
		}
		
		// register a callback to hear when the animation has finished...
		scaleTween.duration = petalTweenTime;
		scaleTween.eventReceiver = notifyWhenFinished;
		scaleTween.callWhenFinished = messageWhenFinished;

		// play reverse
		scaleTween.PlayReverse();
		scaleTween.ResetToBeginning();
		scaleTween.PlayReverse();

		petalEnabled = false;
	}

	public void HideFinished()
	{
		if (GUIManager.SpawnPoolUI == null) return;

		GUIManager.SpawnPoolUI.Despawn(transform);
		transform.parent = GUIManager.SpawnPoolUI.transform;
	}
}
