/*
 * Holds a camera's target pose and blends into it from another pose over a computed time.
 * ShouldBlendFrom only records the starting pose. The next Update turns that into a timed blend
 * through BlendFrom, then counts the time down, lerping position and slerping rotation until the
 * camera snaps to the target. Subclasses set targetPos and targetRot before base Update, and
 * ActivatingCamera starts a blend from the previous camera's pose.
 */
using UnityEngine;

public class BaseCamera : MonoBehaviour
{
	protected Vector3 targetPos = Vector3.zero;
	protected Quaternion targetRot = Quaternion.identity;

	protected bool shouldBlend = false;
	protected Vector3 blendingFromPos = Vector3.zero;
	protected Quaternion blendingFromRot = Quaternion.identity;

	protected float blendTimeRemaining = 0.0f;
	protected float lengthOfBlendTime = 0.0f;

	public float BlendTimePerUnitDistance = 0.01f;
	public float BlendTimePerOrientationDot = 0.5f;

	public BlurEffect blurEffectComp = null;

	/// <summary>
	/// A pending blend that has not started yet also counts, so callers do not queue a second one.
	/// </summary>
	public bool IsBlending()
	{
		if (blendTimeRemaining > 0.0f)
		{
			return true;
		}

		if (shouldBlend == true)
		{
			return true;
		}

		return false;
	}
	
	public virtual void Awake()
	{
	}
	
	public virtual void Start()
	{
	}

	public virtual void OnEnable()
	{
	}

	public virtual void Update()
	{
		// Deferred to here so BlendFrom measures against the target pose that a subclass set just
		// before calling base Update.
		if (shouldBlend == true)
		{
			BlendFrom(blendingFromPos, blendingFromRot);
			shouldBlend = false;
		}

		float deltaTime = Time.deltaTime;

		//Should we skip this blend?
		if (CameraManager.AreBlendsSkipped())
		{
			CancelBlend();
		}

		if (blendTimeRemaining > 0.0f)
		{
			blendTimeRemaining -= deltaTime;

			if (blendTimeRemaining <= 0.0f)
			{
				blendTimeRemaining = 0.0f;
			}
		}

		// Exactly zero means no blend is running, because the countdown is clamped to 0.
		if (blendTimeRemaining == 0.0f)
		{
			gameObject.transform.position = targetPos;
			gameObject.transform.rotation = targetRot;
		}
		else
		{
			// Fraction of the blend elapsed; with 0.25 s left of a 1 s blend, progress is 0.75.
			float targetProgress = 1.0f - (blendTimeRemaining/lengthOfBlendTime);

			transform.position = Vector3.Lerp(blendingFromPos, targetPos, targetProgress);
			transform.rotation = Quaternion.Slerp(blendingFromRot, targetRot, targetProgress);
		}
	}

	protected virtual void ShouldBlendFrom(Vector3 curCameraPos, Quaternion curCameraRot)
	{
		shouldBlend = true;
		blendingFromPos = curCameraPos;
		blendingFromRot = curCameraRot;
	}

	protected virtual void BlendFrom(Vector3 curCameraPos, Quaternion curCameraRot)
	{
		// Blend length is the larger of a distance term and an orientation term. A 20-unit move at
		// 0.01 per unit gives 0.2 s, while facing fully opposite gives a dot term of 1 and 0.5 s,
		// so 0.5 s is used.
		float posDist = (targetPos - curCameraPos).magnitude;
		float posBlendTime = posDist*BlendTimePerUnitDistance;

		Vector3 curCameraForward = curCameraRot*Vector3.forward;
		Vector3 targetForward = targetRot*Vector3.forward;

		//map the dot from -1.0, 1.0 to 0.0, 1.0
		//take negative dot to flip range from 0 to 2
		float oriDot = (-Vector3.Dot(curCameraForward, targetForward) + 1.0f) * 0.5f;
		float oriBlendTime = oriDot*BlendTimePerOrientationDot;
		
		//Because there could be forward/backward blend issues...
		if (posBlendTime > oriBlendTime)
		{
			lengthOfBlendTime = posBlendTime;
		}
		else
		{
			lengthOfBlendTime = oriBlendTime;
		}

		blendTimeRemaining = lengthOfBlendTime;
		blendingFromPos = curCameraPos;
		blendingFromRot = curCameraRot;
	}

	public virtual void CancelBlend()
	{
		blendTimeRemaining = 0.0f;
		shouldBlend = false;
	}

	public virtual void ActivatingCamera()
	{
		GameObject prevCameraObj = CameraManager.GetPrevCamera();

		if (prevCameraObj != null && IsBlending() == false)
		{
			ShouldBlendFrom(prevCameraObj.transform.position, prevCameraObj.transform.rotation);
		}
	}

	public virtual void DeactivatingCamera()
	{
		blendTimeRemaining = 0.0f;
	}

	public void EnableBlur(bool enabled)
	{
		if (blurEffectComp != null)
		{
			blurEffectComp.enabled = enabled;
		}
	}
}
