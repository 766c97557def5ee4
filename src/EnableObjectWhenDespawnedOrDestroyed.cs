/*
 * Hides objToEnable at Start and shows it again when the base class reports that this object was
 * despawned or destroyed.
 */
using UnityEngine;

public class EnableObjectWhenDespawnedOrDestroyed : WhenDespawnedOrDestroyed 
{
	public GameObject objToEnable;

	void Start()
	{
		if (objToEnable != null)
		{
			objToEnable.SetActive(false);
		}
	}

	protected override void DespawnedOrDestroyed()
	{
		base.DespawnedOrDestroyed();

		if (objToEnable != null)
		{
			objToEnable.SetActive(true);
		}
	}
}
