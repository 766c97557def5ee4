/*
 * Opens a DoorInteraction when something enters this trigger and closes it after a countdown once
 * the trigger is empty. Colliders inside are kept in a list. Update prunes the inactive or
 * destroyed ones, arms the countdown whenever the door is open, and runs it only while nothing is
 * inside. With shouldOnlyKeepOpen set, entries never open the door but still hold an already open
 * door open.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[AddComponentMenu("Interactions/Helpers/DoorOpener")]
public class DoorOpener : MonoBehaviour
{
	public float closeDoorTimeout = 3f;

	public bool shouldOnlyKeepOpen;

	private float timeUntilCloseDoor;

	public DoorInteraction targetDoor;

	private LinkedList<Collider> nearbyStuff = new LinkedList<Collider>();

	private void Update()
	{
		float deltaTime = Time.deltaTime * ConstantsManager.WorldTimeScale;
		// Colliders deactivated or destroyed inside the trigger send no exit, so they leave the list here.
		foreach (Collider gone in nearbyStuff.Where(c => c == null || !c.gameObject.activeInHierarchy).ToList())
		{
			nearbyStuff.Remove(gone);
		}
		if (targetDoor.IsOpen)
		{
			// Zero means unarmed. A door opened by something else therefore still gets the full
			// timeout, and closing resets to 0 so the next opening re-arms it.
			if (timeUntilCloseDoor == 0f)
			{
				timeUntilCloseDoor = closeDoorTimeout;
			}
			else if (timeUntilCloseDoor > 0f && nearbyStuff.Count == 0)
			{
				timeUntilCloseDoor -= deltaTime;
				if (timeUntilCloseDoor <= 0f)
				{
					timeUntilCloseDoor = 0f;
					targetDoor.CloseDoor();
				}
			}
		}
	}

	private void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.activeInHierarchy)
		{
			if (!nearbyStuff.Contains(other))
			{
				nearbyStuff.AddLast(other);
			}
			if (!targetDoor.IsOpen && !shouldOnlyKeepOpen)
			{
				targetDoor.OpenDoor(other.gameObject);
				timeUntilCloseDoor = closeDoorTimeout;
			}
		}
	}

	private void OnTriggerExit(Collider other)
	{
		// A collider deactivated before leaving is removed by Update instead.
		if (other.gameObject.activeInHierarchy && nearbyStuff.Contains(other))
		{
			nearbyStuff.Remove(other);
		}
	}
}
