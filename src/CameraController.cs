using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Tracks the camera regions this object overlaps and activates each one once on entry and
/// deactivates it on exit.
/// </summary>
public class CameraController : StuffSensitiveRegion
{
	private LinkedList<CameraRegion> cameraRegions = new LinkedList<CameraRegion>();

	public LinkedList<CameraRegion> GetTouchingCameraRegions()
	{
		return cameraRegions;
	}

	protected override void HandleJustAdded(Collider justAddedCollider)
	{
		base.HandleJustAdded(justAddedCollider);

		CameraRegion cameraRegion = justAddedCollider.GetComponent<CameraRegion>();

		//Check to see if this a camera region
		if (cameraRegion)
		{
			//We don't want to try and add camera regions more than once
			for (LinkedListNode<CameraRegion> node = cameraRegions.First; node != null; node = node.Next)
			{
				CameraRegion curRegion = node.Value;

				if (curRegion == cameraRegion)
				{
					return;
				}
			}

			cameraRegion.ActivateCamera(gameObject);
			cameraRegions.AddLast(cameraRegion);
		}
	}

	protected override void HandleJustRemoved(Collider justRemovedCollider)
	{
		base.HandleJustRemoved(justRemovedCollider);

		//Could possibly be in the process of despawning.
		if (justRemovedCollider == null)
		{
			return;
		}

		if (justRemovedCollider.gameObject == null)
		{
			return;
		}
			
		CameraRegion cameraRegion = justRemovedCollider.GetComponent<CameraRegion>();

		//Check to see if this a camera region
		if (cameraRegion)
		{
			LinkedListNode<CameraRegion> nextNode;
			// Next node is read before removal so removing the current node does not end the walk.
			for (LinkedListNode<CameraRegion> node = cameraRegions.First; node != null; node = nextNode)
			{
				CameraRegion curRegion = node.Value;
				nextNode = node.Next;

				if (curRegion == cameraRegion)
				{
					cameraRegion.DeactivateCamera(gameObject);
					cameraRegions.Remove(node);
				}
			}
		}
	}
}
