/*
 * Spawns a pooled prefab at this object's position and rotation each time the TimeLimitedLogic
 * base calls ExecuteLogic.
 */
using UnityEngine;

[AddComponentMenu("Interactions/Switches/Logic/Spawn Logic")]
public class SpawnLogic : TimeLimitedLogic {
	public string spawnPool;
	public string spawnPrefabName;
	
	PathologicalGames.SpawnPool pool = null;
	Transform spawnPrefab = null;

	public override void Start () {
		base.Start();
		
		// The pool and prefab are looked up by name once at Start and reused for every spawn.
		PathologicalGames.PoolManager.Pools.TryGetValue(spawnPool, out pool);
		if (pool != null) {
			spawnPrefab = pool.prefabs[spawnPrefabName];
		}
	}

	protected override void ExecuteLogic (float deltaTime) {
		base.ExecuteLogic(deltaTime);
		
		pool.Spawn(spawnPrefab, gameObject.transform.position, gameObject.transform.rotation);
	}
}
