/*
 * Resolves a ParticleSystem prefab by effectName from the named pool at Start, then spawns it from
 * that pool whenever the object is despawned or destroyed.
 */
using UnityEngine;

public class SpawnParticleWhenDespawnedOrDestroyed : WhenDespawnedOrDestroyed 
{
	public Vector3 spawnOffset = new Vector3(0.0f, 1.0f, 0.0f);

	public string spawnPoolName;
	private PathologicalGames.SpawnPool spawnPool;

	public string effectName;
	private ParticleSystem effectPrefab = null;

	// Use this for initialization
	void Start ()
	{
		PathologicalGames.PoolManager.Pools.TryGetValue(spawnPoolName, out spawnPool);

		// A missing pool, an empty name or a prefab without a ParticleSystem leaves effectPrefab
		// null, and the hook then spawns nothing.
		if (spawnPool != null && !string.IsNullOrEmpty(effectName))
		{
			Transform parPrefab = spawnPool.prefabs[effectName];
			
			if (parPrefab != null)
			{
				effectPrefab = parPrefab.gameObject.GetComponent<ParticleSystem>();
			}
		}
	}
	
	protected override void DespawnedOrDestroyed()
	{
		base.DespawnedOrDestroyed();
		
		if (spawnPool != null && effectPrefab != null)
		{
			// The offset is turned by the last rotation, so the default (0,1,0) means one unit
			// along the object's own up axis.
			spawnPool.Spawn(effectPrefab, lastValidPos + (lastValidRot * spawnOffset), lastValidRot);
		}
	}
}
