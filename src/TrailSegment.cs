using UnityEngine;

/// <summary>
/// Pooled box stretched between two points. It fades out and then despawns itself.
/// </summary>
public class TrailSegment : MonoBehaviour {

	// Functions //

	const string TrailsPoolName = "Trails";
	const string TrailBoxPrefabName = "Trail Box";

	public float alphaDecayPerSecond = 0.5f;
	public float axialDegreesPerSecond;
	public bool randomizeAxialRotation;
	/// <summary>
	/// Static, so the prefab lookup happens once and is shared by every trail.
	/// </summary>
	private static Transform trailBoxPrefab;

	private void OnSpawned()
	{
	}

	private void OnDespawned()
	{
		HideTrail();
		// Reset to opaque white so a reused segment does not start at alpha 0 and despawn on its
		// first Update.
		renderer.material.SetColor("_Color", Color.white);
	}

	// Use this for initialization
	private void Start()
	{
	}

	// Update is called once per frame
	private void Update()
	{
		// Scaled by WorldTimeScale, so slow motion also slows the spin and the fade.
		float dt = (Time.deltaTime * ConstantsManager.WorldTimeScale);

		// Extra axial rotation!
		if (axialDegreesPerSecond > 0)
		{
			Vector3 eulers = transform.rotation.eulerAngles;
			eulers.z += axialDegreesPerSecond * dt;
			transform.rotation = Quaternion.Euler(eulers);
		}

		// Decay alpha value.
		Color color = renderer.material.GetColor("_Color");
		// At the default 0.5 per second, a trail starting at alpha 1 lasts 2 seconds of world
		// time.
		color.a -= dt * alphaDecayPerSecond;
		renderer.material.SetColor("_Color", color);

		// Time to kill us if alpha is at 0.
		if (color.a <= 0)
		{
			PathologicalGames.SpawnPool trailPool = null;
			PathologicalGames.PoolManager.Pools.TryGetValue(TrailsPoolName, out trailPool);
			if (trailPool != null)
			{
				trailPool.Despawn(transform);
			}
		}
	}

	/// <summary>
	/// Returns null when the pool, the prefab or the component is missing.
	/// </summary>
	public static GameObject CreateTrail(Vector3 sourcePos, Vector3 destPos, float thickness, Color color)
	{
		// Make our pool!
		PathologicalGames.SpawnPool trailPool = null;
		PathologicalGames.PoolManager.Pools.TryGetValue(TrailsPoolName, out trailPool);
		if (trailPool != null)
		{
			// Spawn a box and affect it to the newly created burst effect.
			Transform trailBoxTransform = null;
			if (trailBoxPrefab == null)
			{
				trailBoxTransform = trailPool.prefabs[TrailBoxPrefabName];
				if (trailBoxTransform != null)
				{
					trailBoxPrefab = trailBoxTransform;
				}
			}
			if (trailBoxPrefab != null)
			{
				// Try to spawn a trail.
				trailBoxTransform = trailPool.Spawn(trailBoxPrefab);
				if (trailBoxTransform != null)
				{
					// Try to get a trail segment component from the segment.
					TrailSegment trailSegment = trailBoxTransform.gameObject.GetComponent<TrailSegment>();
					if (trailSegment != null)
					{
						// Show the trail.
						trailSegment.ShowTrail(sourcePos, destPos, thickness, color);
						return trailSegment.gameObject;
					}
					else
					{
						DebugConsole.LogError("Error - TrailSegment::CreateTrail - Spawned a trail object with no TrailSegment component.");
					}
				}
			}

		}

		return null;
	}

	public void ShowTrail(Vector3 sourcePos, Vector3 destPos, float thickness, Color color)
	{
		// Figure out direction and length of the trail.
		Vector3 offset = (destPos - sourcePos);
		float trailLength = offset.magnitude;
		offset.Normalize();

		// Set trail position.
		transform.position = sourcePos + offset * (trailLength/2.0f);

		// Set trail rotation, facing the ray direction.
		transform.rotation = Quaternion.LookRotation(offset, Vector3.up);

		// Set trail scale.
		transform.localScale = new Vector3(thickness, thickness, trailLength);

		// Randomize axial rotation?
		if (randomizeAxialRotation)
		{
			Vector3 eulers = transform.rotation.eulerAngles;
			eulers.z = Random.Range(-180.0f, 180.0f);
			transform.rotation = Quaternion.Euler(eulers);
		}

		// Set color.
		renderer.material.SetColor("_Color", color);
	}

	public void HideTrail()
	{
		// Set zero length to 'hide' it - scale only affects mesh, not collider.
		transform.localScale = Vector3.zero;
	}
}
