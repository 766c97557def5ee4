/*
 * Opens or closes a door depending on which side of the door mesh the shooter is on and on whether
 * the shot was Grapple or Knockback.
 */
using UnityEngine;

public class SwingDoorWhenShot : WhenShot
{
	public DoorInteraction targetDoor;

	protected override void HandleBeingShotBy(GameObject shooterObj, Vector3 shotVelocity, BulletManager.AmmoType shotByAmmoType, float shotAmmoIntensity)
	{
		base.HandleBeingShotBy(shooterObj, shotVelocity, shotByAmmoType, shotAmmoIntensity);

		// Figure out which door direction to affect.
		Vector3 doorToShooter = shooterObj.transform.position - targetDoor.doorMeshObj.transform.position;
		// A positive dot product with the mesh's forward axis means the shooter stands on the
		// front side, where Grapple opens the door and Knockback closes it if open.
		doorToShooter.Normalize();

		// Pull the door open.
		if (Vector3.Dot(doorToShooter, targetDoor.doorMeshObj.transform.forward) > 0)
		{
			if (shotByAmmoType == BulletManager.AmmoType.Grapple)
			{
				targetDoor.OpenDoor(shooterObj);
			}
			else if (targetDoor.IsOpen && shotByAmmoType == BulletManager.AmmoType.Knockback)
			{
				// Closing the door from the front.
				targetDoor.CloseDoor();
			}
		}
		// Knock the door open.
		else
		{
			// From behind, only Knockback acts, opening the door; Grapple does nothing there.
			if (shotByAmmoType == BulletManager.AmmoType.Knockback)
			{
				targetDoor.OpenDoor(shooterObj);
			}
		}
	}

	protected override void HandleBeingShotAtBy(GameObject shooterObj, BulletManager.AmmoType shotByAmmoType, float shotAmmoIntensity)
	{
		base.HandleBeingShotAtBy(shooterObj, shotByAmmoType, shotAmmoIntensity);
	}
}
