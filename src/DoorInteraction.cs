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
			// The open sound is muted for the starting open and restored afterwards, so scenes
			// load silently.
			AudioClip audioClip = doorOpenSound;
			doorOpenSound = null;
			OpenDoor(base.gameObject);
			doorOpenSound = audioClip;
		}
	}

	public override void Update()
	{
		base.Update();
		float num = Time.deltaTime * ConstantsManager.WorldTimeScale;
		// doorLerpTime counts down the swing; while it is above zero the door ignores open and
		// close requests.
		if (doorLerpTime > 0f && doorMeshObj != null)
		{
			float num2 = doorLerpTime;
			doorLerpTime -= num;
			if (doorLerpTime < 0f)
			{
				doorLerpTime = 0f;
			}
			// The door swings 90 degrees, negated when opening away from the activator.
			float num3 = 90f;
			if (flipOpenDirection)
			{
				num3 = 0f - num3;
			}
			float num4 = doorLerpTime;
			// Bounce close over 0.9s: with t = remaining/0.9, the first half eases the door most
			// of the way shut and the rest adds two small rebounds peaking at 25% and 5% of the
			// swing.
			if (bounceShut && !isOpen)
			{
				num4 /= 0.9f;
				if (num4 >= 0.5f)
				{
					num4 -= 0.5f;
					num4 /= 0.5f;
					num4 = 1f - num4;
					num4 *= num4;
					num4 = 1f - num4;
				}
				else
				{
					float num5 = 0.25f;
					if (num4 >= 0.2f)
					{
						num4 -= 0.2f;
						num4 /= 0.3f;
					}
					else
					{
						num5 = 0.05f;
						num4 /= 0.2f;
					}
					if (num4 >= 0.5f)
					{
						num4 -= 0.5f;
						num4 /= 0.5f;
						num4 *= num4;
						num4 = 1f - num4;
					}
					else
					{
						num4 /= 0.5f;
						num4 = 1f - num4;
						num4 *= num4;
						num4 = 1f - num4;
					}
					num4 *= num5;
				}
				num4 = 1f - num4;
				// Thud plays as progress crosses 50%, 80% and 100%, so each bounce lands audibly.
				float num6 = 1f - doorLerpTime / 0.9f;
				float num7 = 1f - num2 / 0.9f;
				bool flag = false;
				if (num7 < 0.5f && num6 >= 0.5f)
				{
					flag = true;
				}
				else if (num7 < 0.8f && num6 >= 0.8f)
				{
					flag = true;
				}
				else if (num7 < 1f && num6 == 1f)
				{
					flag = true;
				}
				if (flag && doorThudSound != null)
				{
					AudioSourceEx.PlayClipAtPointModulated(doorThudSound, base.gameObject.transform.position);
				}
			}
			else
			{
				// Plain swing eases quadratically: at half of 0.5s left, 1 - 0.25 = 75% of the
				// way.
				if (isOpen)
				{
					num4 /= 0.5f;
				}
				else
				{
					num4 /= 0.4f;
				}
				num4 *= num4;
				num4 = 1f - num4;
				float num8 = 1f - doorLerpTime / 0.4f;
				float num9 = 1f - num2 / 0.4f;
				// The thud fires only on the frame the plain close reaches fully shut.
				if (!isOpen && num9 < 1f && num8 == 1f && doorThudSound != null)
				{
					AudioSourceEx.PlayClipAtPointModulated(doorThudSound, base.gameObject.transform.position);
				}
			}
			if (isOpen)
			{
				num3 = Mathf.Lerp(0f, num3, num4);
			}
			else
			{
				num3 = Mathf.Lerp(num3, 0f, num4);
			}
			Quaternion localRotation = Quaternion.identity;
			switch (doorRotationType)
			{
			case DoorRotationTypes.X_Axis:
				localRotation = Quaternion.Euler(num3, 0f, 0f);
				break;
			case DoorRotationTypes.Y_Axis:
				localRotation = Quaternion.Euler(0f, num3, 0f);
				break;
			case DoorRotationTypes.Z_Axis:
				localRotation = Quaternion.Euler(0f, 0f, num3);
				break;
			}
			doorMeshObj.transform.localRotation = localRotation;
		}
	}

	public override string GetInteractionName()
	{
		return "unlock door";
	}

	/// <summary>
	/// Only shown while locked and the player holds the key flag, since the name is "unlock door".
	/// </summary>
	public override bool IsInteractionVisible()
	{
		if (!base.IsInteractionVisible())
		{
			return false;
		}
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
		// Opens away from the activator: activator in front of the door (positive dot with
		// forward) flips the angle.
		if (alwaysOpenAway)
		{
			Vector3 vector = activatorObj.transform.position - base.gameObject.transform.position;
			vector.y = 0f;
			vector.Normalize();
			if (Vector3.Dot(vector, base.gameObject.transform.forward) > 0f)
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
		doorLerpTime = 0.5f;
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
		// Relock is only possible when a lock flag is set.
		if (relockWhenClosed && !string.IsNullOrEmpty(lockedFlag))
		{
			isLocked = true;
		}
		isOpen = false;
		if (bounceShut)
		{
			doorLerpTime = 0.9f;
		}
		else
		{
			doorLerpTime = 0.4f;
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
		// Opening is attempted even without a key, which plays the locked sound.
		OpenDoor(activatorObj);
	}

	/// <summary>
	/// The key is a global flag above zero under the lockedFlag name.
	/// </summary>
	private bool HasKey()
	{
		if (PersistenceManager.GetGlobalFlag(lockedFlag) > 0)
		{
			return true;
		}
		return false;
	}
}
