using UnityEngine;
using System;

/// <summary>
/// Gum that sticks, enables slow zones, and wears away with time or with how far things move
/// through it, whichever is further along.
/// </summary>
public class GumBulletAI : BaseBulletAI
{
	/// <summary>
	/// Total movement distance that wears the gum out completely.
	/// </summary>
	public float MaxMovementToAbsorb = 5f; // I use this to determine how long I despawn on average
	
	private const float ScaleToStopSquishing = 0.15f;
	private const float MinUsefulSize = 0.05f;
	private const float MaxStuckToMoveAllowed = 0.1f;
	private const float PushForceWhenShot = 70f;

	public AudioClip gumPopSound;

	private float despawnGumTimer = 0;
	private float movementAbsorbed = 0;
	private bool physicalModeEngaged = false;
	private GameObject stuckToObj = null;
	Vector3 stuckToObjStartPos;

	public GameObject slowZonesGroup;
	public GameObject[] gumMeshes;
	public TweenScale gumMeshScaleTween;
	public Rigidbody rigidBody;

	//
	// MonoBehaviour Methods
	//

	public override BulletManager.AmmoType OurAmmoType
	{
		get
		{
			return BulletManager.AmmoType.Gum;
		}
	}

	public override void OnSpawned()
	{
		despawnGumTimer = 0;
		movementAbsorbed = 0;
		stuckToObj = null;
		physicalModeEngaged = false;
		ignoreMoveSpeedRegions = true; // Let's not mess it up with speed regions while it's stuck

		if (rigidBody != null)
		{
			// Make sure we're not already physical from before
			rigidBody.useGravity = false;
			rigidBody.isKinematic = true;
		}

		// The slow zones stay off until the gum sticks.
		if (slowZonesGroup != null && slowZonesGroup.activeSelf)
		{
			// Make sure our slow zones are detached from our spandex'd body
			slowZonesGroup.SetActive(false);
		}

		if (gumMeshScaleTween != null && bulletMesh != null)
		{
			// Make sure the mesh is back to its initial scale
			bulletMesh.gameObject.transform.localScale = gumMeshScaleTween.from;
		}

		if (gumMeshes != null)
		{
			// Randomize our gum mesh
			for (int i = 0; i < gumMeshes.Length; i++)
			{
				gumMeshes[i].SetActive(false);
			}

			// Each element is equally likely to be shown.
			gumMeshes[UnityEngine.Random.Range(0, gumMeshes.Length)].SetActive(true);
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
			// Once we're drawn out, start ticking how much time it's been on the ground and how much it's been walked on.
			despawnGumTimer += deltaTime;

			float lifeQuotient = despawnGumTimer / TimeToDespawn;

			// Take into account how much we're being walked on, too
			float walkedOutQuot = movementAbsorbed / MaxMovementToAbsorb;

			float finalScaleDownQuot = lifeQuotient;

			// Whichever wear is further along drives the scale. With time 0.3 and walking 0.6, 0.6
			// is used.
			if (walkedOutQuot > lifeQuotient)
			{
				finalScaleDownQuot = walkedOutQuot;
			}

			if (finalScaleDownQuot >= 1)
			{
				finalScaleDownQuot = 1f;
			}

			// Fourth power: 0.6 becomes 0.13, leaving scale 0.87. It despawns below 0.05, past
			// about 98.7% wear.
			finalScaleDownQuot *= finalScaleDownQuot;
			finalScaleDownQuot *= finalScaleDownQuot;

			finalScaleDownQuot = 1f - finalScaleDownQuot;

			if (bulletMesh != null)
			{
				// Above 0.15 only height shrinks. Below it, width and depth follow proportionally:
				// at 0.075 they are 0.5. At 0.15 both forms give width 1, so there is no jump.
				if (finalScaleDownQuot > ScaleToStopSquishing)
				{
					// Squish down from the top to mimic vertical stretching at first...
					bulletMesh.transform.localScale = new Vector3(1f, finalScaleDownQuot, 1f);
				}
				else
				{
					// And then uniformly squish until we're gone
					bulletMesh.transform.localScale = new Vector3((finalScaleDownQuot / ScaleToStopSquishing), finalScaleDownQuot, (finalScaleDownQuot / ScaleToStopSquishing));
				}
			}

			if (finalScaleDownQuot < MinUsefulSize)
			{
				despawnGumTimer = 0;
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

		// Handle gravity ourselves, since we handle the movement ourselves while this gum bullet hasn't hit anything
		if (shouldCheckCollisions) 
		{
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
			gameObject.transform.position = gunTarget.targetObject.gameObject.transform.position;
			shotTarget = true;
		}

		Collider hitCollider = hitObj.GetComponent<Collider>();

		if (hitCollider != null)
		{
			RaycastHit bulletRaycastHit;
			Vector3 targetVelocityDir = bulletVelocity;
			targetVelocityDir.Normalize();

			bool hitValid = hitCollider.Raycast(new Ray(hitPos - bulletVelocity, targetVelocityDir), out bulletRaycastHit, (bulletVelocity.magnitude * 4));

			if (hitValid)
			{
				if (Vector3.Dot(Vector3.up, bulletRaycastHit.normal) > 0.9f ||
				    (successfullyHitTarget && shotTarget))
				{
					// If we hit a "direct shot" jar target, we should always stick to the object, not go off in its direction
					// If we hit just upward facing surfaces, make sure we stick flat (not pointing up or wherever we were hit)
					Vector3 customRotVec = Vector3.Cross(Vector3.up, gameObject.transform.right);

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
		stuckToObjStartPos = hitObj.transform.position;

		// We can show our slow zone now since it's stuck
		if (slowZonesGroup && !slowZonesGroup.activeSelf)
		{
			// The zones are not turned off by Unstick, so they stay active after the gum becomes
			// physical.
			slowZonesGroup.SetActive(true);
		}

		if (gumMeshScaleTween != null)
		{
			// It's important to have the Reset animation not play forward so that their startup values match when they're despawned
			gumMeshScaleTween.ResetToBeginning();
			gumMeshScaleTween.PlayForward();
		}

		bulletVelocity = Vector3.zero;
		shouldCheckCollisions = false;

		// Play sound when the gum ball sticks on something
		if (gumPopSound != null)
		{
			AudioSourceEx.PlayClipAtPointModulated(gumPopSound, gameObject.transform.position, 0.95f, 1f, 0.95f, 1f, 10f, 500f, false);
		}

		return true;
	}

	public void MovementWithinGum(Vector3 moveVec)
	{
		if (gameObject.activeInHierarchy == false)
		{
			// Ignore movement if we're already despawned
			return;
		}

		// Each call adds the move distance. With the default of 5, five units of walking fully
		// wear the gum.
		movementAbsorbed += moveVec.magnitude;
	}

	private void Unstick()
	{
		// This is one-way. Without a rigidbody the gum stays stuck.
		if (physicalModeEngaged == false &&
		    rigidBody != null)
		{
			stuckToObj = null;
			physicalModeEngaged = true;
			ignoreMoveSpeedRegions = false; // If we move into an air region, we'll want to respond to it

			rigidBody.useGravity = true;
			rigidBody.isKinematic = false;

			// Play a sound to symbolize that the gum ball broke up
			if (gumPopSound != null)
			{
				AudioSourceEx.PlayClipAtPointModulated(gumPopSound, gameObject.transform.position, 0.95f, 1f, 0.95f, 1f, 10f, 500f, false);
			}
		}
	}

	public bool WasShot(GameObject shooterObj, Vector3 incomingBulletVelocity, BulletManager.AmmoType shotByAmmoType, float shotAmmoIntensity)
	{
		// Normally we don't allow re-shooting, but gum is an exception, so let's handle it anyway!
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
