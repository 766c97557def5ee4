/*
 * Registers with the camera manager on Start. It unregisters on pooled despawn or destroy, but
 * only if registration reported success. Its zone chunk name is the override when that is
 * non-empty; otherwise it is the name passed to AddedToZoneChunk.
 */
using UnityEngine;

public class CinematicCameraPositioner : MonoBehaviour
{
	string zoneChunkName = null;
	bool wasAdded = false;
	
	public string overrideZoneChunkName = null;
	
	public string ZoneChunkName
	{
		get
		{
			if(!string.IsNullOrEmpty(overrideZoneChunkName))
			{
				return overrideZoneChunkName;
			}
			
			return zoneChunkName;
		}
	}

	public void OnDespawned()
	{
		//handle pooling cleanup
		if (wasAdded)
		{
			CameraManager.RemoveCinematicCameraPositioner(this);
		}
	}

	void Start()
	{
		wasAdded = CameraManager.AddCinematicCameraPositioner(this);
	}

	void OnDestroy()
	{
		if (wasAdded)
		{
			CameraManager.RemoveCinematicCameraPositioner(this);
		}
	}
	
	public void AddedToZoneChunk(string chunkName)
	{
		zoneChunkName = chunkName;
	}
}
