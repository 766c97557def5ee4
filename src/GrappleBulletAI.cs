using UnityEngine;
using System;

/// <summary>
/// Grapple rope. While flying it locks aim. On sticking it teleports the shooter toward the hook.
/// It breaks on trigger release in flight, overlong rope or a moved anchor, then reels back and
/// despawns.
/// </summary>
public class GrappleBulletAI : BaseBulletAI
{
	public float fastGrappleSpeed = 50f;
	public float slowGrappleSpeed = 10f;
	public float slowGrappleSpeedRange = 10f;

	private const float RopeThickness = 0.1f;
	private const float PullForce = 30f;
	private const float MaxStuckToMoveAllowed = 0.1f;

	private Color RopeColor = new Color(0.96f, 0.92f, 0.35f, 1f);
	public AudioClip ropeSnapSound;

	private bool ropeSnapped = false;
	private Vector3 snappedRopeOffsetToOrigin;

	private bool teleportOffsetForShooter = false;

	private GameObject stuckToObj = null;
	Vector3 stuckToObjStartPos;

	public TeleportTarget grappleTeleportTarget;
	public SideScrollingWalkMovement shooterWalkerComp;
	public RevolverTool shootingRevolverComp;
	private TrailSegment ropeTrail;

	//
	// MonoBehaviour Methods
	//

	public override BulletManager.AmmoType OurAmmoType
	{
		get
		{
			return BulletManager.AmmoType.Grapple;
		}
	}

	/// <summary>
	/// 35 units, or 50 with the upgrade, measured from the tool tip every fixed step.
	/// </summary>
	private float MaxRopeLength
	{
		get
		{
			if (ConstantsManager.IsUpgradeUnlocked(ConstantsManager.UpgradeTypes.GrappleLength) == true)
			{
				return 50;
			}
			
			return 35;
		}
	}

	public override void OnSpawned()
	{
		ropeSnapped = false;

		GameObject newRopeTrail = TrailSegment.CreateTrail(gameObject.transform.position, gameObject.transform.position - (gameObject.transform.forward * RopeThickness), RopeThickness, RopeColor);

		if (newRopeTrail)
		{
			ropeTrail = newRopeTrail.GetComponent<TrailSegment>();
		}

		teleportOffsetForShooter = false;
		stuckToObj = null;

		base.OnSpawned();
	}
	
	public override void OnDespawned()
	{
		ropeTrail = null;

		base.OnDespawned();
	}

	public override void Update()
	{
		base.Update ();

		// Handle locking the player's aim dir if they pulled on the trigger
		if (shootingRevolverComp != null)
		{
			if (ropeSnapped == true)
			{
				shootingRevolverComp.IsAimDirLocked = false; // Go back to normal when the rope's snapped back!
			}
			else
			{
				shootingRevolverComp.IsAimDirLocked = true;
			}

			// This runs once per spawn, in the first Update with a revolver, because the shooter's
			// position is not known at spawn.
			if (teleportOffsetForShooter == false)
			{
				// Offset the teleport target because we didn't know what the sidescrollwalker's position was on spawn
				grappleTeleportTarget.gameObject.transform.localPosition = Vector3.zero;
				// Offset by walker minus tool tip, so the teleport brings the tool tip, not the
				// walker's origin, onto the hook.
				grappleTeleportTarget.gameObject.transform.position += shooterWalkerComp.gameObject.transform.position - shootingRevolverComp.ToolPos;
				teleportOffsetForShooter = true;
			}

			if (stuckToObj != null)
			{
				Vector3 hitMovement = stuckToObjStartPos - stuckToObj.transform.position;

				if (stuckToObj.activeInHierarchy == false ||
				    hitMovement.magnitude > MaxStuckToMoveAllowed)
				{
					BreakRope();
				}
			}
		}
	}
	
	public override void FixedUpdate()
	{
		base.FixedUpdate();

		if (shouldCheckCollisions == false) 
		{
			if (ropeSnapped == false)
			{
				// Update teleport speed to be faster the farther away I am and vice versa
				Vector3 toMe = gameObject.transform.position - shooterWalkerComp.gameObject.transform.position;
				float distToMe = toMe.magnitude;

				if (distToMe > slowGrappleSpeedRange)
				{
					grappleTeleportTarget.teleportSpeed = fastGrappleSpeed;
				}
				else
				{
					// Inside the range the speed eases with the squared distance ratio. With range
					// 10 and distance 5: 0.25, giving 10 + 0.25 * 40 = 20.
					float distQuotWithinRange = distToMe / slowGrappleSpeedRange;
					distQuotWithinRange *= distQuotWithinRange;

					grappleTeleportTarget.teleportSpeed = Mathf.Lerp(slowGrappleSpeed, fastGrappleSpeed, distQuotWithinRange);
				}

				// Don't time out if we're pulling it
				curLifetime = 0f;
			}
			else
			{
				// Rope's broken, let's just travel toward the snapped rope offset position
				float deltaTime = Time.deltaTime * ConstantsManager.WorldTimeScale;
				Vector3 toOrigin = -snappedRopeOffsetToOrigin;
				toOrigin.Normalize();

				// The offset shrinks toward zero at fastGrappleSpeed per second.
				snappedRopeOffsetToOrigin += toOrigin * deltaTime * fastGrappleSpeed;

				Vector3 snappedNormalized = snappedRopeOffsetToOrigin;
				snappedNormalized.Normalize();

				// While the offset keeps its direction the dot is -1. Overshooting flips it to 1,
				// and an exact zero normalizes to zero, giving 0, so both despawn.
				if (Vector3.Dot(snappedNormalized, toOrigin) >= 0f)
				{
					// We've reached the shooter (or even went 100% past it by accident)
					DespawnBullet();
				}
			}
		}

		// Show the rope for visual affect
		Vector3 ropeOriginPos = GetRopeOriginPos();

		if (ropeTrail != null)
		{
			ropeTrail.ShowTrail(ropeOriginPos, gameObject.transform.position, RopeThickness, RopeColor);
		}

		// Throw out the grapple hook if it's outside its range
		if (ropeSnapped == false)
		{
			Vector3 toMe = ropeOriginPos - gameObject.transform.position;
			float distToMe = toMe.magnitude;

			// The length is measured from the tool tip while intact. Once snapped this check
			// stops.
			if (distToMe > MaxRopeLength)
			{
				BreakRope();
			}
		}
	}

	//
	// BaseBulletAI Overloads
	//

	protected override bool HandleBulletImpact(GameObject hitObj, Vector3 hitPos)
	{
		bool successfulHit = base.HandleBulletImpact(hitObj, hitPos);

		if (successfulHit == false)
		{
			return false;
		}

		GunTarget gunTarget = hitObj.GetComponent<GunTarget>();
		
		if (gunTarget != null)
		{
			// Only place the bullet at the spot if it should stick (so we can just ignore if it shouldn't stick)
			if (ropeSnapped)
			{
				BulletManager.PlayImpactSound(OurAmmoType, hitPos);

				Vector3 ropeOriginPos = GetRopeOriginPos();
				
				if (ropeSnapSound != null)
				{
					AudioSourceEx.PlayClipAtPointModulated(ropeSnapSound, ropeOriginPos, 0.95f, 1f, 0.95f, 1f, 10f, 500f, false);
				}

				// We were already broken, so just go away
				DespawnBullet();

				return true;
			}
			else
			{
				if (gunTarget.HitTarget(ShooterObj, (gameObject.transform.forward * BulletSpeed), OurAmmoType, OurAmmoIntensity) == true)
				{
					// ShooterObj must carry a WalkSoul; the result is used unchecked.
					WalkSoul walkSoul = ShooterObj.GetComponent<WalkSoul>();

					// If this is a grapple target and we've hit it, pull toward it
					Vector3 pullVec = walkSoul.gameObject.transform.forward;
					// Forcing y to 20 before normalizing makes the pull nearly vertical. Forward
					// (1,0,0) becomes about (0.05, 1.0) times 30.
					pullVec.y = 20f; // Bump up the pull so that it hoists you up a bit on the grapple all the way forward
					pullVec.Normalize();

					walkSoul.movementComp.Set3DVelocity(pullVec * PullForce);

					BulletManager.PlayImpactSound(OurAmmoType, hitPos);
					
					Vector3 ropeOriginPos = GetRopeOriginPos();
					
					if (ropeSnapSound != null)
					{
						AudioSourceEx.PlayClipAtPointModulated(ropeSnapSound, ropeOriginPos, 0.95f, 1f, 0.95f, 1f, 10f, 500f, false);
					}
					
					DespawnBullet();

					return true;
				}
				else if (gunTarget.nonDamagingHitsIgnored)
				{
					return false;
				}
			}
		}

		// The default way besides my jar targets
		Vector3 hitForward = gameObject.transform.position - lastPos;
		hitForward.Normalize();

		Quaternion spawnRot = Quaternion.LookRotation(-hitForward);
		BulletManager.SpawnRicochetEffect(OurAmmoType, hitPos, spawnRot);

		gameObject.transform.position = hitPos;

		stuckToObj = hitObj;
		stuckToObjStartPos = hitObj.transform.position;

		if (gunTarget != null && gunTarget.targetObject != null)
		{
			DisappearWhenShotOrSteppedOn targetDisappearComp = gunTarget.targetObject.GetComponent<DisappearWhenShotOrSteppedOn>();

			if (targetDisappearComp != null)
			{
				// If we hit a disappear when shot thing, it must be a Loop-Back Domain, so let's go
				targetDisappearComp.TriggerSelfDestruct();
			}
		}

		BulletManager.PlayImpactSound(OurAmmoType, hitPos);
		
		bulletVelocity = Vector3.zero;
		shouldCheckCollisions = false;

		// A snapped rope that hits plain geometry stops there without teleporting anyone.
		if (ropeSnapped == false)
		{
			// When we begin the the rope reattached to the bullet (the bullet impacted obviously), then just do a normal teleport
			grappleTeleportTarget.teleportSpeed = fastGrappleSpeed;
			shooterWalkerComp.ActivateCustomTeleport(grappleTeleportTarget, false);
		}

		return true;
	}

	/// <summary>
	/// In flight, release snaps the rope so it reels back. Once attached, release despawns, which
	/// flings the shooter toward the hook.
	/// </summary>
	public void TriggerWasReleased()
	{
		// It's only when the bullet's been shot out and is still flying that letting go breaks the rope
		if (shouldCheckCollisions == true)
		{
			BreakRope();
		}
		else
		{
			DespawnBullet();
		}
	}

	public override void DespawnBullet()
	{
		// Only our own teleport is cancelled, so another active teleport is left alone.
		if (shooterWalkerComp.GetCurTeleport() == grappleTeleportTarget)
		{
			shooterWalkerComp.ActivateCustomTeleport(null, false);
		}

		// Unlock our aim dir
		if (shootingRevolverComp != null)
		{
			shootingRevolverComp.IsAimDirLocked = false;
			// Nulled so later Updates stop touching the aim lock.
			shootingRevolverComp = null;
		}

		if (shouldCheckCollisions == false)
		{
			// The swing velocity is applied only when anchored with an intact rope: toward the
			// hook at fastGrappleSpeed.
			if (ropeSnapped == false)
			{
				// Make sure we give the player some velocity in the direction of the rope so that we swing them up nicely if they're using it for platforming
				Vector3 toMe = gameObject.transform.position - shooterWalkerComp.gameObject.transform.position;
				toMe.Normalize();
				
				shooterWalkerComp.SetSideVelocity(toMe * fastGrappleSpeed);
			}
		}

		stuckToObj = null;

		base.DespawnBullet();
	}

	private Vector3 GetRopeOriginPos()
	{
		if (shooterWalkerComp == null)
		{
			return Vector3.zero;
		}
		else
		{
			Vector3 ropeOriginPos = Vector3.zero;
			
			if (ropeSnapped == false)
			{
				if (shootingRevolverComp != null)
				{
					// If it's not, we're right at the tool's end tip
					ropeOriginPos = shootingRevolverComp.ActualToolPos;
				}
			}
			else
			{
				// When we snap, we should go into the opposite direction from the rope, letting the rope recede
				ropeOriginPos = gameObject.transform.position + snappedRopeOffsetToOrigin;
			}
			
			return ropeOriginPos;
		}
	}

	private void BreakRope()
	{
		if (ropeSnapped == true)
		{
			return;
		}

		// This must be read before ropeSnapped flips, so it is still the tool tip and not position
		// plus an unset offset.
		Vector3 ropeOriginPos = GetRopeOriginPos();
		
		if (ropeSnapSound != null)
		{
			AudioSourceEx.PlayClipAtPointModulated(ropeSnapSound, ropeOriginPos, 0.95f, 1f, 0.95f, 1f, 10f, 500f, false);
		}
		
		ropeSnapped = true;
		snappedRopeOffsetToOrigin = ropeOriginPos - gameObject.transform.position;
		stuckToObj = null;

		// Cancel teleport
		if (shooterWalkerComp.GetCurTeleport() == grappleTeleportTarget)
		{
			shooterWalkerComp.ActivateCustomTeleport(null, false);
			
			// And provide a killer push back in the direction of the broken rope
			Vector3 toMe = gameObject.transform.position - shooterWalkerComp.gameObject.transform.position;
			toMe.Normalize();
			
			// The velocity points from the shooter toward the hook.
			shooterWalkerComp.SetSideVelocity(toMe * fastGrappleSpeed);
		}

		// Unlock our aim dir
		if (shootingRevolverComp != null)
		{
			shootingRevolverComp.IsAimDirLocked = false;
			shootingRevolverComp = null;
		}
	}
}
