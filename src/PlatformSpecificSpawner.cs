/*
 * Spawns one object of type spawnedObjectType from the named PoolManager pool at this transform
 * when OnSpawned runs on a platform ticked in the flags, and despawns it again in OnDespawned or
 * OnDestroy. The spawned object learns its parent spawner and pool by message, and a
 * ForgetSpawnedObject call drops the link so a later OnDespawned leaves that object alone.
 */
using UnityEngine;

public class PlatformSpecificSpawner : MonoBehaviour 
{
	public string spawnPool = string.Empty;
	public string spawnedObjectType;
	public bool shouldSpawnAsChild = false;
	
	public bool spawnOnGooglePlay = false;
	public bool spawnOnAmazonAppStore = false;
	
	public bool spawnOnAndroid = false;
	public bool spawnOnIPhone = false;
	public bool spawnOnDesktop = false;

	private GameObject spawnedObject = null;
	public GameObject SpawnedObject { get {return spawnedObject;} }

	void OnDestroy()
	{
		OnDespawned();
	}
	
	public void OnSpawned()
	{
		// Holds at most one object: a second OnSpawned while one is held does nothing.
		if (spawnedObject != null)
		{
			return;
		}
		
		bool shouldSpawn = false;
		
		if (spawnOnDesktop)
		{
			// Desktop is this fixed list of Linux, macOS, Windows and WebGL players, editors and
			// web players; any platform outside it, Android and iPhone aside, never spawns.
			if (Application.platform == RuntimePlatform.LinuxPlayer || Application.platform == RuntimePlatform.LinuxWebPlayer ||
			    Application.platform == RuntimePlatform.OSXDashboardPlayer || Application.platform == RuntimePlatform.OSXEditor ||
			    Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.OSXWebPlayer ||
			    Application.platform == RuntimePlatform.WebGLPlayer || Application.platform == RuntimePlatform.WindowsEditor ||
			    Application.platform == RuntimePlatform.WindowsPlayer ||
			    Application.platform == RuntimePlatform.WindowsWebPlayer)
			{
				shouldSpawn = true;
			}

		}
		
		if ((spawnOnAndroid && Application.platform == RuntimePlatform.Android) ||
		    (spawnOnIPhone && Application.platform == RuntimePlatform.IPhonePlayer))
		{
			shouldSpawn = true;
		}
		
		// An empty spawnedObjectType skips spawning; a pool name missing from PoolManager leaves
		// curSpawnPool null and also skips it.
		if (shouldSpawn && spawnedObjectType != string.Empty)
		{
			PathologicalGames.SpawnPool curSpawnPool = null;
			PathologicalGames.PoolManager.Pools.TryGetValue(spawnPool, out curSpawnPool);
			
			if (curSpawnPool != null)
			{
				Transform preFab = curSpawnPool.prefabs[spawnedObjectType];
				
				if (preFab != null)
				{
					spawnedObject = curSpawnPool.Spawn(preFab, transform.position, transform.rotation).gameObject;
					
					// Keeps the local scale read before parenting, so the spawned object's scale
					// is not recalculated from world space.
					if (shouldSpawnAsChild)
					{
						Vector3 localScale = spawnedObject.transform.localScale;
						
						spawnedObject.transform.parent = gameObject.transform;
						spawnedObject.transform.localScale = localScale;
					}
					
					// DontRequireReceiver lets prefabs without these handlers spawn without an
					// error being logged.
					spawnedObject.SendMessage("SetParentSpawner", gameObject, SendMessageOptions.DontRequireReceiver);
					spawnedObject.SendMessage("SetParentSpawnPool", spawnPool, SendMessageOptions.DontRequireReceiver);
				}
			}
		}
	}
	
	public void OnDespawned()
	{
		if (spawnedObject != null)
		{
			PathologicalGames.SpawnPool curSpawnPool = null;
			PathologicalGames.PoolManager.Pools.TryGetValue(spawnPool, out curSpawnPool);
			
			if (curSpawnPool != null)
			{
				// After despawning, the object goes back under the pool's transform, undoing the
				// parenting done for shouldSpawnAsChild.
				curSpawnPool.Despawn(spawnedObject.transform);
				spawnedObject.transform.parent = curSpawnPool.transform;
			}
		}
		
		// Cleared even when the pool cannot be found, so the spawner forgets the object either
		// way.
		spawnedObject = null;
	}
	
	/// <summary>
	/// Drops the reference only if gameObj is the object held, so a call made for any other object
	/// leaves it intact.
	/// </summary>
	public void ForgetSpawnedObject(GameObject gameObj)
	{
		if (spawnedObject == gameObj)
		{
			spawnedObject = null;
		}
	}
}
