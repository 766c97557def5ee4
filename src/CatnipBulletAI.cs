using UnityEngine;
using System;

/// <summary>
/// Projectile that falls under its own gravity, sticks where it lands and shrinks away over
/// TimeToDespawn. It turns into a rigidbody when its anchor moves, a push region touches it, or it
/// is shot.
/// </summary>
public class CatnipBulletAI : BaseBulletAI
{
	private const float MinUsefulSize = 0.25f;
	private const float MaxStuckToMoveAllowed = 0.1f;
	private const float PushForceWhenShot = 70f;

	public AudioClip catnipPopSound;

	private bool hasBeenEaten = false;
	private float despawnCatnipTimer = 0;
	private bool physicalModeEngaged = false;
	private GameObject stuckToObj = null;
	Vector3 stuckToObjStartPos;

	public TweenScale catnipMeshScaleTween;
	public Rigidbody rigidBody;

	//
	// MonoBehaviour Methods
	//

	public override BulletManager.AmmoType OurAmmoType
	{
		get
		{
			return BulletManager.AmmoType.Catnip;
		}
	}

	public override void OnSpawned()
	{
		// Every field is reset here so state from a previous spawn of this instance cannot carry
		// over.
		hasBeenEaten = false;
		despawnCatnipTimer = 0;
		stuckToObj = null;
		physicalModeEngaged = false;
		ignoreMoveSpeedRegions = true; // Since we can pick it up as collectible, let's not mess it up with speed regions

		if (rigidBody != null)
		{
			// Make sure we're not already physical from before
			rigidBody.useGravity = false;
			rigidBody.isKinematic = true;
		}

		if (catnipMeshScaleTween != null && bulletMesh != null)
		{
			// Make sure the mesh is back to its initial scale
			bulletMesh.gameObject.transform.localScale = catnipMeshScaleTween.from;
		}

		// This searches the scene on every spawn, and only the first listener found learns about
		// this catnip.
		FrankyInteractionListener catnipListener = UnityEngine.Object.FindObjectOfType<FrankyInteractionListener>();

		if (catnipListener != null)
		{
			catnipListener.RegisterCatnip(this.gameObject);
		}

		base.OnSpawned();
	}

	public override void Update()
	{
		float deltaTime = Time.deltaTime * ConstantsManager.WorldTimeScale;

		base.Update ();

		if (shouldCheckCollisions == false)
		{
			// We're no longer wooshing through the air, so we're good to display and start tracking our visuals.
			// Once we're drawn out, start ticking how much time it's been on the ground.
			if (hasBeenEaten == true)
			{
				// Once eaten, the catnip ages ten times as fast, so it vanishes after about a
				// tenth of the usual time.
				despawnCatnipTimer += deltaTime * 10f;
			}
			else
			{
				despawnCatnipTimer += deltaTime;
			}

			float lifeQuotient = despawnCatnipTimer / TimeToDespawn;

			if (lifeQuotient >= 1)
			{
				lifeQuotient = 1f;
			}

			// Raising to the fourth power keeps it near full size for most of its life. Half-way,
			// 0.5^4 = 0.0625 gives scale 0.94. It despawns below 0.25, which is past about 93% of
			// TimeToDespawn.
			lifeQuotient *= lifeQuotient;
			lifeQuotient *= lifeQuotient;

			lifeQuotient = 1f - lifeQuotient;

			if (bulletMesh != null)
			{
				bulletMesh.transform.localScale = new Vector3(lifeQuotient, lifeQuotient, lifeQuotient);
			}

			if (lifeQuotient < MinUsefulSize)
			{
				despawnCatnipTimer = 0;
				DespawnBullet();
			}
		}

		bool forceUnstick = false;

		if (physicalModeEngaged == false &&
		    shouldCheckCollisions == false)
		{
			// Unstick when we hit a wind box or something
			if (moveSpeedRegions.HasPushForce())
			{
				forceUnstick = true;
			}
		}

		if (physicalModeEngaged)
		{
			// Make sure we're obeying air regions and gravity when we're physical
			rigidBody.useGravity = moveSpeedRegions.HasGravityEnabled();
		}
		else if (stuckToObj != null)
		{
			// More than 0.1 units of drift from the recorded position counts as the surface having
			// moved.
			Vector3 hitMovement = stuckToObjStartPos - stuckToObj.transform.position;

			if (stuckToObj.activeInHierarchy == false ||
				hitMovement.magnitude > MaxStuckToMoveAllowed)
			{
				forceUnstick = true;
			}
		}

		if (forceUnstick)
		{
			Unstick();
		}
	}

	public override void FixedUpdate()
	{
		float deltaTime = Time.fixedDeltaTime * ConstantsManager.WorldTimeScale;

		// Handle gravity ourselves, since we handle the movement ourselves while this catnip bullet hasn't hit anything
		if (shouldCheckCollisions) 
		{
			// Clamped to -MaxSideVelocity.y as a terminal falling speed.
			bulletVelocity.y -= ConstantsManager.CharacterGravityConstant * deltaTime;
			
			if (bulletVelocity.y < -ConstantsManager.MaxSideVelocity.y)
			{
				bulletVelocity.y = -ConstantsManager.MaxSideVelocity.y;
			}
		}
		
		base.FixedUpdate();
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

		// First, let's check if this obj is a "shoot to collect" target
		bool successfullyHitTarget = false;
		
		GunTarget gunTarget = hitObj.GetComponent<GunTarget>();
		
		if (gunTarget != null)
		{
			// Only place the bullet at the spot if it should stick (so we can just ignore if it shouldn't stick)
			successfullyHitTarget = gunTarget.HitTarget(ShooterObj, (gameObject.transform.forward * BulletSpeed), OurAmmoType, OurAmmoIntensity);
		}
		
		// A target that rejected this ammo and ignores non-damaging hits rejects the impact, and
		// nothing below runs.
		if (successfullyHitTarget == false &&
		    gunTarget != null &&
		    gunTarget.nonDamagingHitsIgnored)
		{
			return false;
		}

		bool shotTarget = false;

		// Okay, we're gonna stick somewhere, let's place ourselves
		gameObject.transform.position = hitPos;

		if (successfullyHitTarget &&
		    gunTarget.targetObject != null &&
		    hitObj.layer == LayerMask.NameToLayer("Shooting"))
		{
			// It's a direct shot, it'll automatically know where to "stick"
			shotTarget = true;
		}

		Collider hitCollider = hitObj.GetComponent<Collider>();
		
		if (hitCollider != null)
		{
			RaycastHit bulletRaycastHit;
			Vector3 targetVelocityDir = bulletVelocity;
			targetVelocityDir.Normalize();
			
			// The ray starts one velocity vector behind the hit point and reaches four times that
			// length, so it crosses the surface and yields its normal.
			bool hitValid = hitCollider.Raycast(new Ray(hitPos - bulletVelocity, targetVelocityDir), out bulletRaycastHit, (bulletVelocity.magnitude * 4));
			
			if (hitValid)
			{
				// A dot above 0.9 means the normal is within about 26 degrees of straight up.
				if (Vector3.Dot(Vector3.up, bulletRaycastHit.normal) > 0.9f ||
				    (successfullyHitTarget && shotTarget))
				{
					// If we hit a "direct shot" jar target, we should always stick to the object, not go off in its direction
					// If we hit just upward facing surfaces, make sure we stick flat (not pointing up or wherever we were hit)
					Vector3 customRotVec = Vector3.Cross(Vector3.up, gameObject.transform.right);
					
					// Cross(up, right) is horizontal. Up is set first and forward last, so forward
					// ends exactly on world up and the mesh lies flat.
					gameObject.transform.up = customRotVec;
					gameObject.transform.forward = Vector3.up;
				}
				else if (Vector3.Dot(Vector3.down, bulletRaycastHit.normal) > 0.9f)
				{
					// Or if a downward facing, same thing
					Vector3 customRotVec = Vector3.Cross(Vector3.down, gameObject.transform.right);
					
					gameObject.transform.up = customRotVec;
					gameObject.transform.forward = Vector3.down;
				}
				else
				{
					gameObject.transform.rotation = Quaternion.LookRotation(bulletRaycastHit.normal);
				}
			}
		}

		stuckToObj = hitObj;
		// Recorded so Update can detect the anchor moving or being deactivated.
		stuckToObjStartPos = hitObj.transform.position;

		if (catnipMeshScaleTween != null)
		{
			// It's important to have the Reset animation not play forward so that their startup values match when they're despawned
			catnipMeshScaleTween.ResetToBeginning();
			catnipMeshScaleTween.PlayForward();
		}

		// Zeroed only after the raycast above has used the velocity. Doing it earlier would give a
		// zero-length ray.
		bulletVelocity = Vector3.zero;
		shouldCheckCollisions = false;

		// Play sound when the catnip ball sticks on something
		if (catnipPopSound != null)
		{
			AudioSourceEx.PlayClipAtPointModulated(catnipPopSound, gameObject.transform.position, 0.95f, 1f, 0.95f, 1f, 10f, 500f, false);
		}

		return true;
	}

	public void CatnipEaten(GameObject eaterObj)
	{
		// Purr is sent only on the first eat, but the flag is set on every call, even with a null
		// eater.
		if (hasBeenEaten == false &&
		    eaterObj != null)
		{
			// When I have been eaten, I make this person purr (if they have the cat ears)
			eaterObj.SendMessage("Purr");
		}

		hasBeenEaten = true;
	}

	private void Unstick()
	{
		// This is one-way. Without a rigidbody it does nothing and the catnip stays stuck.
		if (physicalModeEngaged == false &&
		    rigidBody != null)
		{
			stuckToObj = null;
			physicalModeEngaged = true;

			ignoreMoveSpeedRegions = false; // If we move into an air region, we'll want to respond to it

			rigidBody.useGravity = true;
			rigidBody.isKinematic = false;

			// Play a sound to symbolize that the catnip ball broke up
			if (catnipPopSound != null)
			{
				AudioSourceEx.PlayClipAtPointModulated(catnipPopSound, gameObject.transform.position, 0.95f, 1f, 0.95f, 1f, 10f, 500f, false);
			}
		}
	}

	public bool WasShot(GameObject shooterObj, Vector3 incomingBulletVelocity, BulletManager.AmmoType shotByAmmoType, float shotAmmoIntensity)
	{
		// Normally we don't allow re-shooting, but catnip is an exception, so let's handle it anyway!
		Unstick();

		if (rigidBody != null)
		{
			incomingBulletVelocity.Normalize();
			// The push is always 70 along the incoming direction, whatever the incoming speed. It
			// always returns true.
			rigidBody.velocity = incomingBulletVelocity * PushForceWhenShot;
		}

		return true;
	}

}
