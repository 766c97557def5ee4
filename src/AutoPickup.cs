/*
 * Drives a timed pickup that is aged each frame with world-scaled time, shrinks its mesh near the
 * end of its lifetime and is pulled toward the player once close. Entering pull range turns off
 * the collider and gravity. That collider state later decides whether expiry counts as collected
 * (Pickup) or is a plain DespawnPickup. OnSpawned and OnDespawned restore scale, rotation,
 * collider and gravity so the object can be reused.
 */
using UnityEngine;

public class AutoPickup : MonoBehaviour 
{
	public float maxLifetime = 5.0f;
	public float timeToDespawn = 0.5f;
	
	public float PlayerPullDis = 7.0f;
	public float PlayerPullSpeed = 500.0f;
	
	public AudioClip pickupSound;
	
	public GameObject pickupMeshObj;
	
	public Collider pickupCollider;
	public Rigidbody pickupBody;
	
	protected float curLifetime = 0.0f;
	
	public virtual void OnSpawned()
	{
		curLifetime = 0.0f;
		
		pickupMeshObj.transform.localRotation = Quaternion.identity;
		pickupMeshObj.transform.localScale = Vector3.one;
	}

	public virtual void OnDespawned()
	{
		pickupCollider.enabled = true;
		pickupBody.useGravity = true;
	}
	
	public virtual void Update()
	{
		float deltaTime = Time.deltaTime * ConstantsManager.WorldTimeScale;
		
		curLifetime += deltaTime;
		
		if (maxLifetime - curLifetime < timeToDespawn)
		{
			// Ease-out shrink: with maxLifetime 5 and timeToDespawn 0.5, at curLifetime 4.75 the
			// ratio is 0.5, so the scale is 1-(0.5)^2 = 0.75, and it reaches 0 at expiry.
			float scaleVal = (maxLifetime - curLifetime)/timeToDespawn;
			scaleVal = 1.0f - scaleVal;
			scaleVal *= scaleVal;
			scaleVal = 1.0f -scaleVal;
			pickupMeshObj.transform.localScale = new Vector3(scaleVal,scaleVal,scaleVal);
		}
		
		//Pull towards the player!
		PlayerSoul playerSoul = PersistenceManager.PlayerSoul;
		Vector3 diff = playerSoul.gameObject.transform.position - gameObject.transform.position;
		
		// Once the collider is off, the pull continues at any distance, so a pickup that has
		// entered range keeps homing in.
		if (diff.sqrMagnitude < PlayerPullDis*PlayerPullDis || pickupCollider.enabled == false)
		{
			diff.Normalize();
			
			pickupBody.velocity += diff*PlayerPullSpeed*deltaTime;
			
			if (pickupCollider.enabled == true)
			{
				pickupCollider.enabled = false;
				pickupBody.useGravity = false;
			}
		}
		
		//Time to despawn!
		if (curLifetime >= maxLifetime)
		{
			if (pickupCollider.enabled == false)
			{
				Pickup();
			}
			else
			{
				DespawnPickup();
			}
		}
	}
	
	public virtual void DespawnPickup()
	{
	}
	
	public virtual void Pickup()
	{
		if (pickupSound != null)
		{
			AudioSourceEx.PlayClipAtPointModulated(pickupSound, gameObject.transform.position);
		}

		DespawnPickup();
	}
}
