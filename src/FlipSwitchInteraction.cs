/*
 * Animates a lever mesh between -switchRotationAmount and +switchRotationAmount around local Z and
 * writes the result into a Switch. Interacting starts a 0.5 s swing toward the opposite state,
 * Update eases the rotation, and SwitchState is committed only when the swing ends. If the switch
 * ends up on and switchResetTime is positive, a slower swing back to off starts straight away with
 * a ticking clip, which changes to the fast clip late in the swing.
 */
using UnityEngine;

[AddComponentMenu("Interactions/Flip Switch")]
public class FlipSwitchInteraction : BaseInteraction
{
	private const float TimeToFlipSwitch = 0.5f;

	public string interactionName;

	public AudioClip interactionSound;

	public AudioClip timerSound;

	public AudioClip fastTimerSound;

	public AudioSource timerAudioSource;

	private const float FastTickTockTVal = 0.75f;

	public GameObject switchMeshObj;

	public Switch switchObj;

	public float switchRotationAmount = 45f;

	public float switchResetTime;

	private float switchLerpTime;

	private float switchLerpTargetTime;

	private bool switchLerpToState;

	public override void Start()
	{
		base.Start();
		if (switchMeshObj != null && switchObj != null)
		{
			// Start snaps the lever to the switch's current state without animating.
			float z = 0f - switchRotationAmount;
			if (switchObj.SwitchState)
			{
				z = switchRotationAmount;
			}
			switchMeshObj.transform.localRotation = Quaternion.Euler(0f, 0f, z);
		}
	}

	public override void Update()
	{
		base.Update();
		float deltaTime = Time.deltaTime * ConstantsManager.WorldTimeScale;
		if (switchLerpTime > 0f && switchMeshObj != null)
		{
			switchLerpTime -= deltaTime;
			if (switchLerpTime < 0f)
			{
				switchLerpTime = 0f;
				if (timerAudioSource != null && timerAudioSource.isPlaying)
				{
					timerAudioSource.Stop();
				}
				if (switchObj != null)
				{
					switchObj.SwitchState = switchLerpToState;
				}
				// For example, with switchResetTime 10 the lever drifts back over 10 s and the
				// switch turns off when that swing ends.
				if (switchObj.SwitchState && switchResetTime > 0f)
				{
					switchLerpToState = false;
					switchLerpTime = switchResetTime;
					switchLerpTargetTime = switchResetTime;
					if (timerAudioSource != null)
					{
						timerAudioSource.clip = timerSound;
						timerAudioSource.Play();
					}
				}
			}
			// Progress is 1 - r squared, so it exceeds 0.75 once r drops below 0.5. In a 10 s
			// reset that happens after 5 s. Comparing the clip against timerSound makes the swap
			// to the fast clip happen only once.
			float tVal = switchLerpTime / switchLerpTargetTime;
			tVal *= tVal;
			tVal = 1f - tVal;
			if (tVal > FastTickTockTVal && timerAudioSource != null && timerAudioSource.clip == timerSound)
			{
				timerAudioSource.Stop();
				timerAudioSource.clip = fastTimerSound;
				timerAudioSource.Play();
			}
			float z = 0f - switchRotationAmount;
			if (switchLerpToState)
			{
				z = Mathf.Lerp(0f - switchRotationAmount, switchRotationAmount, tVal);
			}
			else
			{
				z = Mathf.Lerp(switchRotationAmount, 0f - switchRotationAmount, tVal);
			}
			switchMeshObj.transform.localRotation = Quaternion.Euler(0f, 0f, z);
		}
	}

	public override string GetInteractionName()
	{
		return interactionName;
	}

	protected override void DoInteraction(GameObject activatorObj)
	{
		base.DoInteraction(activatorObj);
		if (switchObj)
		{
			// During a reset swing SwitchState is still true, so interacting starts a 0.5 s swing
			// to off instead of cancelling the reset.
			if (!switchObj.SwitchState)
			{
				switchLerpToState = true;
				switchLerpTime = TimeToFlipSwitch;
				switchLerpTargetTime = TimeToFlipSwitch;
			}
			else
			{
				switchLerpToState = false;
				switchLerpTime = TimeToFlipSwitch;
				switchLerpTargetTime = TimeToFlipSwitch;
			}
			if (interactionSound != null)
			{
				AudioSourceEx.PlayClipAtPointModulated(interactionSound, base.gameObject.transform.position);
			}
		}
	}
}
