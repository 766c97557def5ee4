/*
 * Base for components that act when their object is despawned or destroyed: Update records
 * position and rotation each frame, and OnDespawned and OnDestroy both call the overridable
 * DespawnedOrDestroyed, which reads them.
 */
using UnityEngine;

public class WhenDespawnedOrDestroyed : MonoBehaviour
{
	/// <summary>
	/// Before the first Update these hold default values, including an all-zero quaternion.
	/// </summary>
	protected Vector3 lastValidPos;
	protected Quaternion lastValidRot;
	
	public void OnDespawned()
	{
		DespawnedOrDestroyed();
	}
	
	void Update()
	{
		lastValidPos = gameObject.transform.position;
		lastValidRot = gameObject.transform.rotation;
	}
	
	void OnDestroy()
	{
		DespawnedOrDestroyed();
	}
	
	protected virtual void DespawnedOrDestroyed()
	{
	
	}
}
