using System;
using UnityEngine;
using PathologicalGames;

/// <summary>
/// Spawns a particle effect on a parent object
/// </summary>
public class ChildParticleSpawner : MonoBehaviour
{
	//Public variables
	
	public string childEffect;
	public bool childEffectLoops;
	
	//Private variables
	
	private ParticleSystem childEffectPrefab;	//Prefab we spawn
	
	//Object pooling
	public string spawnPoolName;
	private SpawnPool spawnPool;
	
	//Instance of particle effect we've spawned
	private ParticleSystem spawnedParticle;
	
	/// <summary>
	/// Only resolves references here; the particle is spawned in OnSpawned.
	/// </summary>
	void Start()
	{	
		//Doesn't spawn anything because we spawn only when called to as a component
		
		if (IsValidAndSpawnReady() == false)
		{
			FindRequiredReferences();
		}
	}
	
	public void OnSpawned()
	{
		if (IsValidAndSpawnReady() == false)
		{
			FindRequiredReferences();
			// If the pool or prefab is still unresolved, nothing spawns.
			if (IsValidAndSpawnReady() == false)
				return;
		}
		
		SpawnParticle();
	}
	
	public void OnDespawned()
	{
		if (IsValidAndSpawnReady() == false)
			return;
		
		DespawnParticle();
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (IsValidAndSpawnReady() == false)
			return;
		
		// Once the pool has deactivated the particle, it is moved back under the pool and the
		// reference is dropped, so a later despawn leaves it alone.
		if (spawnedParticle != null && spawnedParticle.gameObject.activeInHierarchy == false)
		{
			spawnedParticle.transform.parent = spawnPool.gameObject.transform;
			spawnedParticle = null;
		}
	}
	
	//Check critical references are set and valid
	private bool IsValidAndSpawnReady()
	{
		if (spawnPool == null)
			return false;
		
		if (childEffectPrefab == null)
			return false;
		
		return true;
	}
	
	private void SpawnParticle()
	{
		// Stops any previous instance first, so at most one stays attached.
		DespawnParticle();
		
		//Spawn object in pool
		spawnedParticle = spawnPool.Spawn(childEffectPrefab, gameObject.transform.position, gameObject.transform.rotation);
		
		spawnedParticle.loop = childEffectLoops;
		spawnedParticle.enableEmission = true;
	
		//Set parent
		spawnedParticle.transform.parent = gameObject.transform;
	}
	
	/// <summary>
	/// Does not despawn. This stops emission and detaches, so live particles finish playing; the
	/// reference is cleared later in Update.
	/// </summary>
	private void DespawnParticle()
	{
		if (spawnedParticle != null)
		{
			//Shut down emission
			spawnedParticle.transform.parent = spawnPool.transform;
			spawnedParticle.loop = false;
			spawnedParticle.enableEmission = false;
		}
	}
	
	
	private void FindRequiredReferences()
	{
		//Get references to our things from our names
		if (spawnPoolName != null)
			PoolManager.Pools.TryGetValue(spawnPoolName, out spawnPool);
		
		if (childEffect != null && spawnPool != null)
		{
			// A pooled prefab without a ParticleSystem leaves childEffectPrefab null, which keeps
			// this component inert.
			Transform pooledItem = spawnPool.prefabs[childEffect];	//This will throw an exception if the prefab isn't in the spawn pool
			if (pooledItem != null)
			{
				childEffectPrefab = pooledItem.gameObject.GetComponent<ParticleSystem>();
			}
		}
	}
}
