/*
 * Spawns a particle sparkle at a random point inside a box collider's bounds after an accepted
 * shot. Start looks up the effect pool and the sparkle prefab by name. HandleBeingShotBy raises a
 * flag that Update consumes on a timer scaled by world time.
 */
using UnityEngine;

[AddComponentMenu("Interactions/Gun/When Shot/Sparkle")]
public class SparkleWhenShot : WhenShot
{

	public float timeBetweenSparkles = 0.3f;
	public string effectPoolName;
	private PathologicalGames.SpawnPool effectPool;
	public string sparkleEffect;
	private ParticleSystem sparkleEffectPrefab;

	private bool isSparkling;
	private float timeSinceLastSparkle;

	public BoxCollider sparkleBounds;

	// Functions //

	public override void Start()
	{
		base.Start();

		// The pool and prefab are resolved once here, so both names must match entries that
		// already exist when Start runs.
		PathologicalGames.PoolManager.Pools.TryGetValue(effectPoolName, out effectPool);
		if (effectPool != null)
		{
			Transform sparklePrefabTransform = effectPool.prefabs[sparkleEffect];
			if (sparklePrefabTransform != null)
			{
				sparkleEffectPrefab = sparklePrefabTransform.gameObject.GetComponent<ParticleSystem>();
			}
		}
	}

	void Update()
	{
		float dt = (Time.deltaTime * ConstantsManager.WorldTimeScale);

		// Spawn effects over time.
		if (isSparkling)
		{
			timeSinceLastSparkle += dt;
			// Time accumulates only while the flag is set; for example, with a 0.3-second gap and
			// 0.5 accumulated, one sparkle spawns, the flag clears and 0.2 carries over.
			while (timeSinceLastSparkle >= timeBetweenSparkles)
			{
				timeSinceLastSparkle -= timeBetweenSparkles;

				// Pick a spot to spawn a sparkle.
				Vector3 halfBounds = Vector3.one;
				Vector3 boundsCenter = Vector3.zero;
				// Without sparkleBounds nothing spawns, yet the flag still clears.
				if (sparkleBounds != null)
				{
					halfBounds = sparkleBounds.size / 2.0f;
					boundsCenter = sparkleBounds.center;
					Vector3 sparklePos = sparkleBounds.gameObject.transform.position + boundsCenter;
					sparklePos.x += Random.Range(-halfBounds.x, halfBounds.x);
					sparklePos.y += Random.Range(-halfBounds.y, halfBounds.y);
					sparklePos.z += Random.Range(-halfBounds.z, halfBounds.z);

					// Spawn the sparkle.
					effectPool.Spawn(sparkleEffectPrefab, sparklePos, Quaternion.identity);
				}

				isSparkling = false;
			}
		}
	}

	protected override void HandleBeingShotBy(GameObject shooterObj, Vector3 shotVelocity, BulletManager.AmmoType shotByAmmoType, float shotAmmoIntensity)
	{
		base.HandleBeingShotBy(shooterObj, shotVelocity, shotByAmmoType, shotAmmoIntensity);

		isSparkling = true;
	}
}
