using UnityEngine;
using PathologicalGames;

/// <summary>
/// Returns a pooled audio object to its pool once its clip stops playing.
/// </summary>
public class AutoDespawnAudioSource : MonoBehaviour
{
	///////////////////////////////////////////////////////////////////////////
//member data and functions
	
	public string spawnPoolName;
	
	private AudioSource audioComp;
	private SpawnPool spawnPool;
	
	public void OnSpawned()
	{
		// Pool references may not exist before the first spawn, so they are looked up lazily here
		// and again in Start.
		if( IsValidAndSpawnReady() == false )
		{
			FindRequiredReferences();
		}
		if( IsValidAndSpawnReady() == false )
		{
			return;
		}
		
		//start the audio playing
		audioComp.Play();
	}
	
	public void OnDespawned()
	{
		if( IsValidAndSpawnReady() == false )
		{
			return;
		}
		
		//stop the audio playing
		audioComp.Stop();
	}
	
	private void Start()
	{
		//potentially this is happening on a 'clean' spawn pool setup, so make sure we've got the object references first
		if( IsValidAndSpawnReady() == false )
		{
			FindRequiredReferences();
		}
	}
	
	private void Update()
	{
		if( IsValidAndSpawnReady() == false )
		{
			return;
		}
		
		// Also despawns at once if the source was never started or stopped on its own.
		if( audioComp.isPlaying == false )
		{
			spawnPool.Despawn( this.transform );
		}
	}
	
	//a common precondition check
	private bool IsValidAndSpawnReady()
	{
		if( audioComp == null )
		{
			return false;
		}
		if( spawnPool == null )
		{
			return false;
		}
		return true;
	}
	
	private void FindRequiredReferences()
	{
		//find the local audio source
		audioComp = gameObject.GetComponent<AudioSource>();
		
		//find the spawn pool
		if( spawnPoolName != null )
		{
			PoolManager.Pools.TryGetValue( spawnPoolName, out spawnPool );
		}
	}
}
