// Replacement for the NGUI UI library: UITweener with TweenScale and TweenPosition, played over frames with Time.deltaTime.
using UnityEngine;

/// <summary>
/// A tween runs while it is enabled: after its delay the factor moves from 0 to 1 (forward) or 1 to 0
/// (reverse) over duration seconds, and the subclass applies it. At the end it disables itself and
/// then sends callWhenFinished (with itself as the argument) to eventReceiver, so the receiver may
/// restart it.
/// </summary>
public abstract class UITweener : MonoBehaviour
{
	public float duration = 1f;
	public float delay;
	public GameObject eventReceiver;
	public string callWhenFinished;

	float factor;
	float direction = 1f;
	bool begun;
	float startTime;

	/// <summary>Applies the factor (0 = from, 1 = to).</summary>
	protected abstract void Sample(float t);

	public void Play(bool forward)
	{
		direction = forward ? 1f : -1f;
		enabled = true;
	}

	public void PlayForward()
	{
		Play(true);
	}

	public void PlayReverse()
	{
		Play(false);
	}

	/// <summary>Rewinds to the start of the current direction (0 forward, 1 reverse), applies it, and
	/// makes the delay count again on the next run.</summary>
	public void ResetToBeginning()
	{
		begun = false;
		factor = direction < 0f ? 1f : 0f;
		Sample(factor);
	}

	void Update()
	{
		if (!begun)
		{
			begun = true;
			startTime = Time.time + delay;
		}
		if (Time.time < startTime)
		{
			return;
		}
		factor += direction * (duration > 0f ? Time.deltaTime / duration : 1f);
		bool finished = direction > 0f ? factor >= 1f : factor <= 0f;
		factor = Mathf.Clamp01(factor);
		Sample(factor);
		if (!finished)
		{
			return;
		}
		// Disabled before the message, so a receiver that restarts this tween is not undone.
		enabled = false;
		GameObject receiver = eventReceiver;
		string message = callWhenFinished;
		if (receiver != null && !string.IsNullOrEmpty(message))
		{
			receiver.SendMessage(message, this, SendMessageOptions.DontRequireReceiver);
		}
	}
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	protected override void Sample(float t)
	{
		transform.localScale = from * (1f - t) + to * t;
	}
}

public class TweenPosition : UITweener
{
	public Vector3 from = Vector3.zero;
	public Vector3 to = Vector3.zero;

	protected override void Sample(float t)
	{
		transform.localPosition = from * (1f - t) + to * t;
	}
}
