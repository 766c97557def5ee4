/*
 * On despawn or destroy, drops a random number of pickups at the last recorded position: health
 * flowers first, enough to cover the player's missing health, then bits for the rest, each pushed
 * by a random upward force.
 */
using UnityEngine;

public class SpawnRewardsWhenDespawnedOrDestroyed : WhenDespawnedOrDestroyed 
{
	public Vector3 spawnOffset = new Vector3(0.0f, 1.0f, 0.0f);
	public int minRewardsToSpawn = 1;
	public int maxRewardsToSpawn = 1;
	public float spawnForceAmount = 20.0f;
	
	protected override void DespawnedOrDestroyed()
	{
		base.DespawnedOrDestroyed();

		int healthFlowersToSpawn = 0;
		PlayerSoul pSoul = PersistenceManager.PlayerSoul;

		if (pSoul != null)
		{
			if (pSoul.CurHealth < pSoul.MaxHealth)
			{
				healthFlowersToSpawn = (pSoul.MaxHealth - pSoul.CurHealth);
			}
		}

		// The int overload excludes the upper bound, so min 1 and max 3 give 1 or 2, and equal
		// bounds give that value. With health 3 of 5 and 3 rewards, two flowers drop, then one
		// bit.
		int rewardsToSpawn = Random.Range(minRewardsToSpawn, maxRewardsToSpawn);
		
		for (int i=0;i<rewardsToSpawn;i++)
		{
			GameObject rewardObj = null;

			if (healthFlowersToSpawn > 0)
			{
				rewardObj = ShortLivedManager.SpawnHealthFlower();
				healthFlowersToSpawn--;
			}
			else
			{
				rewardObj = ShortLivedManager.SpawnBit();
			}
			
			if (rewardObj != null)
			{
				rewardObj.transform.position = lastValidPos + spawnOffset;
				
				// A y between 0.5 and 1 keeps the direction upward and never zero; after
				// normalizing, the force always has length spawnForceAmount.
				Vector3 spawnDir = new Vector3(Random.Range(-1.0f, 1.0f), Random.Range(0.5f, 1.0f), Random.Range (-1.0f, 1.0f));
				spawnDir.Normalize();
				spawnDir *= spawnForceAmount;
				
				Rigidbody rBody = rewardObj.GetComponent<Rigidbody>();
				
				if (rBody)
				{
				    rBody.AddForce(spawnDir);
				}
			}
		}
	}
}
