using System;
using UnityEngine;
using PathologicalGames;

/// <summary>
/// Despawns an object after a period of time.
/// </summary>
public class AutoDespawnTimed : MonoBehaviour 
{
	/// <summary>
	/// Seconds of world time, scaled by ConstantsManager.WorldTimeScale, that pass before
	/// despawning.
	/// </summary>
	public float timeToDespawn;
	private float curTime = 0.0f;
	
	//Object pooling, if this ends up being used in a pool
	public string spawnPoolName;
	private SpawnPool spawnPool;
	
	//----------------------------------
	// Class Methods
	//----------------------------------
	
	//Called when re-awakened from a pool
	public virtual void OnSpawned() 
	{
		// The pool lookup is retried on each spawn, and the timer is reset so a reused instance
		// gets its full lifetime.
		if (IsValidAndSpawnReady() == false)
		{
			FindRequiredReferences();
		}
		
		curTime = 0.0f;
	}
	
	//Called when sent back to slumber in a pool
	public virtual void OnDespawned() 
	{
	}
	
	// Use this for initialization
	void Start () 
	{
		if (IsValidAndSpawnReady() == false)
		{
			FindRequiredReferences();
		}
	
		curTime = 0.0f;
	}
	
	// Update is called once per frame
	public virtual void Update () 
	{
		// If the pool was never resolved, the timer does not advance and the object never
		// despawns.
		if (IsValidAndSpawnReady() == false)
			return;
	
		//Use worldTimeScale, not Time.timeScale (which if you're general game time, shouldn't be messed with
		//The ConstantsManager is the only thing that should handle time scale rate changes (pausing, fast forward, etc)
		float curDelta = Time.deltaTime * ConstantsManager.WorldTimeScale;
		
		//Increment our time
		curTime += curDelta;
		
		// curTime is reset only in Start and OnSpawned.
		if (curTime >= timeToDespawn)
		{
			//Despawn once time's up
			spawnPool.Despawn(transform);
		}
	}
	
	//Check critical references are set and valid, for manually spawned objects and spawnpool objects
	private bool IsValidAndSpawnReady()
	{
		if (spawnPool == null)
			return false;
	
		return true;
	}
	
	/// <summary>
	/// spawnPool stays null when the name is absent from PoolManager.Pools.
	/// </summary>
	private void FindRequiredReferences()
	{
		//Get references to our things from our names
		if (spawnPoolName != null)
			PoolManager.Pools.TryGetValue(spawnPoolName, out spawnPool);
	}
	
}
