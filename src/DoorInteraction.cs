/*
 * Animates a hinged door mesh open and closed, with locking tied to a persistent global flag.
 * OpenDoor and CloseDoor flip isOpen at once, toggle the blocker object and start doorLerpTime.
 * Update then counts that time down and eases the mesh between 0 and ±90 degrees on the chosen
 * local axis, with an optional bouncing close and thud sounds. A non-empty lockedFlag starts the
 * door locked, and the interaction is offered only while it is locked and the flag is already
 * positive.
 */
using UnityEngine;

[AddComponentMenu("Interactions/Door")]
public class DoorInteraction : BaseInteraction
{
	public enum DoorRotationTypes
	{
		X_Axis,
		Y_Axis,
		Z_Axis
	}

	private const float TimeToOpenDoor = 0.5f;

	private const float TimeToCloseDoor = 0.4f;

	private const float TimeToCloseDoorWithBounce = 0.9f;

	private const float OpenAngleForDoor = 90f;

	public AudioClip doorOpenSound;

	public AudioClip doorCloseSound;

	public AudioClip doorThudSound;

	public AudioClip doorLockedSound;

	public AudioClip doorUnlockSound;

	public GameObject doorMeshObj;

	public GameObject doorBlockerObj;

	public DoorRotationTypes doorRotationType = DoorRotationTypes.Y_Axis;

	public string lockedFlag;

	public bool alwaysOpenAway = true;

	public bool relockWhenClosed;

	public bool bounceShut;

	public bool startOpen;

	private float doorLerpTime;

	private bool flipOpenDirection;

	private bool isLocked;

	private bool isOpen;

	public bool IsLocked
	{
		get
		{
			return isLocked;
		}
	}

	public bool IsOpen
	{
		get
		{
			return isOpen;
		}
	}

	public override void Awake()
	{
		base.Awake();
		if (!string.IsNullOrEmpty(lockedFlag))
		{
			isLocked = true;
		}
		else
		{
			isLocked = false;
		}
		if (startOpen)
		{
			// The open sound is cleared and then restored, so a door that starts open does so
			// silently. Passing the door itself as activator gives a zero direction, so the dot
			// product is 0 and the door opens at +90.
			AudioClip openSound = doorOpenSound;
			doorOpenSound = null;
			OpenDoor(base.gameObject);
			doorOpenSound = openSound;
		}
	}

	public override void Update()
	{
		base.Update();
		float deltaTime = Time.deltaTime * ConstantsManager.WorldTimeScale;
		if (doorLerpTime > 0f && doorMeshObj != null)
		{
			// The previous remaining time is kept so that Update can detect thud thresholds
			// crossed during this frame.
			float prevLerpTime = doorLerpTime;
			doorLerpTime -= deltaTime;
			if (doorLerpTime < 0f)
			{
				doorLerpTime = 0f;
			}
			float doorAngle = OpenAngleForDoor;
			if (flipOpenDirection)
			{
				doorAngle = -doorAngle;
			}
			// tVal starts as the remaining seconds and ends as the eased progress from 0 to 1
			// toward the target angle.
			float tVal = doorLerpTime;
			if (bounceShut && !isOpen)
			{
				// In the first half of the 0.9 s bounce (remaining ratio r of 0.5 or more),
				// progress is ((1 - r) / 0.5) squared, an accelerating swing to shut. For example,
				// r 0.75 gives progress 0.25.
				tVal /= TimeToCloseDoorWithBounce;
				if (tVal >= 0.5f)
				{
					tVal -= 0.5f;
					tVal /= 0.5f;
					tVal = 1f - tVal;
					tVal *= tVal;
					tVal = 1f - tVal;
				}
				else
				{
					float bounceHeight = 0.25f;
					// The second half makes two rebounds: 0.25 high for r from 0.5 to 0.2, then
					// 0.05 high below 0.2. For example, r 0.35 maps to the peak, so the height is
					// 0.25, the progress is 0.75 and the angle is 22.5 degrees.
					if (tVal >= 0.2f)
					{
						tVal -= 0.2f;
						tVal /= 0.3f;
					}
					else
					{
						bounceHeight = 0.05f;
						tVal /= 0.2f;
					}
					if (tVal >= 0.5f)
					{
						tVal -= 0.5f;
						tVal /= 0.5f;
						tVal *= tVal;
						tVal = 1f - tVal;
					}
					else
					{
						tVal /= 0.5f;
						tVal = 1f - tVal;
						tVal *= tVal;
						tVal = 1f - tVal;
					}
					tVal *= bounceHeight;
				}
				tVal = 1f - tVal;
				// Thuds fire at progress 0.5 and 0.8, where the door touches the frame, and at
				// exactly 1. Progress reaches exactly 1 only because doorLerpTime is clamped to 0.
				float curProgress = 1f - doorLerpTime / TimeToCloseDoorWithBounce;
				float prevProgress = 1f - prevLerpTime / TimeToCloseDoorWithBounce;
				bool playThud = false;
				if (prevProgress < 0.5f && curProgress >= 0.5f)
				{
					playThud = true;
				}
				else if (prevProgress < 0.8f && curProgress >= 0.8f)
				{
					playThud = true;
				}
				else if (prevProgress < 1f && curProgress == 1f)
				{
					playThud = true;
				}
				if (playThud && doorThudSound != null)
				{
					AudioSourceEx.PlayClipAtPointModulated(doorThudSound, base.gameObject.transform.position);
				}
			}
			else
			{
				if (isOpen)
				{
					tVal /= TimeToOpenDoor;
				}
				else
				{
					tVal /= TimeToCloseDoor;
				}
				// In a plain swing, progress is 1 - r squared, easing out. For example, 0.25 s
				// left of a 0.5 s open gives r 0.5, progress 0.75 and an angle of 67.5 degrees.
				tVal *= tVal;
				tVal = 1f - tVal;
				float curProgress = 1f - doorLerpTime / TimeToCloseDoor;
				float prevProgress = 1f - prevLerpTime / TimeToCloseDoor;
				// The closing thud fires on the frame the countdown reaches 0.
				if (!isOpen && prevProgress < 1f && curProgress == 1f && doorThudSound != null)
				{
					AudioSourceEx.PlayClipAtPointModulated(doorThudSound, base.gameObject.transform.position);
				}
			}
			if (isOpen)
			{
				doorAngle = Mathf.Lerp(0f, doorAngle, tVal);
			}
			else
			{
				doorAngle = Mathf.Lerp(doorAngle, 0f, tVal);
			}
			Quaternion localRotation = Quaternion.identity;
			switch (doorRotationType)
			{
			case DoorRotationTypes.X_Axis:
				localRotation = Quaternion.Euler(doorAngle, 0f, 0f);
				break;
			case DoorRotationTypes.Y_Axis:
				localRotation = Quaternion.Euler(0f, doorAngle, 0f);
				break;
			case DoorRotationTypes.Z_Axis:
				localRotation = Quaternion.Euler(0f, 0f, doorAngle);
				break;
			}
			doorMeshObj.transform.localRotation = localRotation;
		}
	}

	public override string GetInteractionName()
	{
		return "unlock door";
	}

	public override bool IsInteractionVisible()
	{
		if (!base.IsInteractionVisible())
		{
			return false;
		}
		// An unlocked door never shows this prompt. Opening it then depends on callers of OpenDoor
		// such as DoorOpener.
		if (isLocked && HasKey())
		{
			return true;
		}
		return false;
	}

	protected override void DoInteraction(GameObject activatorObj)
	{
		base.DoInteraction(activatorObj);
		if (isLocked && !string.IsNullOrEmpty(lockedFlag))
		{
			UnlockDoor(activatorObj);
		}
	}

	public void OpenDoor(GameObject activatorObj)
	{
		// Calls made while the door is open or still animating are ignored, so a swing is never
		// restarted partway.
		if (isOpen)
		{
			return;
		}
		if (doorLerpTime > 0f)
		{
			return;
		}
		if (isLocked)
		{
			if (doorLockedSound != null)
			{
				AudioSourceEx.PlayClipAtPointModulated(doorLockedSound, base.gameObject.transform.position);
			}
			return;
		}
		if (alwaysOpenAway)
		{
			Vector3 toActivator = activatorObj.transform.position - base.gameObject.transform.position;
			toActivator.y = 0f;
			toActivator.Normalize();
			// The angle is negated when the activator is in front of the door, meaning a positive
			// dot product with forward. Without alwaysOpenAway, the angle is always negated.
			if (Vector3.Dot(toActivator, base.gameObject.transform.forward) > 0f)
			{
				flipOpenDirection = true;
			}
			else
			{
				flipOpenDirection = false;
			}
		}
		else
		{
			flipOpenDirection = true;
		}
		if (doorOpenSound != null)
		{
			AudioSourceEx.PlayClipAtPointModulated(doorOpenSound, base.gameObject.transform.position);
		}
		if (doorBlockerObj != null)
		{
			doorBlockerObj.SetActive(false);
		}
		isOpen = true;
		doorLerpTime = TimeToOpenDoor;
	}

	public void CloseDoor()
	{
		if (!isOpen)
		{
			return;
		}
		if (doorLerpTime > 0f)
		{
			return;
		}
		if (doorCloseSound != null)
		{
			AudioSourceEx.PlayClipAtPointModulated(doorCloseSound, base.gameObject.transform.position);
		}
		if (doorBlockerObj != null)
		{
			doorBlockerObj.SetActive(true);
		}
		// The door relocks only when a flag exists, so HasKey still decides whether it can be
		// unlocked again.
		if (relockWhenClosed && !string.IsNullOrEmpty(lockedFlag))
		{
			isLocked = true;
		}
		isOpen = false;
		if (bounceShut)
		{
			doorLerpTime = TimeToCloseDoorWithBounce;
		}
		else
		{
			doorLerpTime = TimeToCloseDoor;
		}
	}

	public void UnlockDoor(GameObject activatorObj)
	{
		if (HasKey())
		{
			isLocked = false;
			if (doorUnlockSound != null)
			{
				AudioSourceEx.PlayClipAtPointModulated(doorUnlockSound, base.gameObject.transform.position);
			}
		}
		// OpenDoor runs either way. Without the key, the door stays locked and the locked sound
		// plays.
		OpenDoor(activatorObj);
	}

	private bool HasKey()
	{
		// Holding the key means the global flag's value is greater than zero.
		if (PersistenceManager.GetGlobalFlag(lockedFlag) > 0)
		{
			return true;
		}
		return false;
	}
}
