/*
 * A pickup that restores one point of player health when collected and is returned to the
 * short-lived pool on despawn. On spawn it picks a random wiggle phase and heading, and while
 * alive its mesh swings back and forth about Y.
 */
using UnityEngine;

public class HealthFlower : AutoPickup 
{
	public float wiggleRate = 2.0f;
	public float wiggleAmount = 15.0f;
	
	private float wiggleTime = 0.0f;
	
	public override void OnSpawned()
	{
		base.OnSpawned();
		
		wiggleTime = Random.Range(0.0f,1.0f);
		
		Vector3 newEuler = gameObject.transform.rotation.eulerAngles;		
		newEuler.y = Random.Range(0.0f,360.0f);
		gameObject.transform.rotation = Quaternion.Euler(newEuler);
	}
	
	public override void Update()
	{
		base.Update();
		
		float deltaTime = Time.deltaTime * ConstantsManager.WorldTimeScale;
		
		wiggleTime += deltaTime;
		
		if (curLifetime < maxLifetime && pickupMeshObj != null)
		{
			// A cosine swing of plus or minus wiggleAmount degrees; with wiggleRate 2, one full
			// cycle takes 1 second.
			float nextToSet = Mathf.Cos(wiggleTime*wiggleRate * Mathf.PI) * wiggleAmount;
			
			Quaternion targetRot = Quaternion.Euler(new Vector3(0.0f, nextToSet, 0.0f));
			
			pickupMeshObj.transform.localRotation = targetRot;
		}
	}

	public override void DespawnPickup()
	{
		ShortLivedManager.DespawnShortLived(gameObject);
	}
	
	public override void Pickup()
	{
		PlayerSoul playerSoul = PersistenceManager.PlayerSoul;
		if (playerSoul != null)
		{
			playerSoul.CurHealth++;
		}
		
		base.Pickup();
	}
}
